/*
 * Asset describing one player weapon: its icon, title, description, price and PlayerWeapon
 * reference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerWeaponData : ScriptableObject {
	public Sprite icon;
	public string title;
	[TextArea]
	public string description;
    public PlayerWeapon entity;
    
    public int price;
}
