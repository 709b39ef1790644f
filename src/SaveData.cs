/*
 * Holds one static coin count as an anti-cheat ObscuredInt.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SaveData{

    public static ObscuredInt coins;
}
