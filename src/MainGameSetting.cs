/*
 * Holds tuning values for the main game as a ScriptableObject asset: spawn and crisis timers,
 * country count thresholds, spawn power and difficulty curves; the numbers here are only defaults
 * that an asset's saved values replace.
 */
using UnityEngine;

public class MainGameSetting : ScriptableObject {
  
    public float regenerateTimer = 10f;
    public int targetCountryNumber = 72;
    public int lowEndingCountryNumber = 20;
    public int instantEndCountryNumber = 20;
    public float HappinessRecover;
    public int spawnDecoration = 30;
    public int spawnGadget = 60;
    public float nukeDepression = 0.05f;
    public float crisisTime = 10f;
    public float coinTime = 20f;
	public AnimationCurve learningCurve;
	public AnimationCurve restTimeCurve;
	public AnimationCurve spawnTimeCurve;
	public AnimationCurve powerGrowCurce;
    public Vector4 spawnPowerValue = new Vector4(1f, 3f, 0.5f, 1f);
    public float littlePeriod = 4f;
    public float learningCurveDuration = 60f;
    /// <summary>
    /// The inspector shows this as a slider clamped to 0 to 1.
    /// </summary>
    [Range(0f,1f)]
    public float piggyChance = 0.08f;
    public float startSpawnPower = 1f;

    public int curveWaves = 30;
    public float instantSpawnPowerMultiply = 1.5f;
}
