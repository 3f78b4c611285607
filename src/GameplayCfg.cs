/*
 * Asset of tuning values; GameManager reads the build and between-wave timings, the wave bonus,
 * gold per kill, resources per click and the nexus focus speed.
 */
using UnityEngine;

public class GameplayCfg : ScriptableObject 
{
	[Header("Colors")]
	public Color WeaponSlotHighlightColor;
	
	[Header("Difficulty")]
	public float WaveDifficultyFactor = 1.3f;
	public int BaseResourcesPerClick = 1;

	public int TotalTiers = 3;
	[Tooltip("Number of waves between each tier rating")]
	public int TierDifficultyRange = 5;

	[Range(0, 1)]
	public float BatchSizeLow = 1.0f;
	[Range(0, 1)]
	public float BatchSizeHigh = 1f;

	public float MonsterCountScalar = 1;

	[Header("Timings")]
	public float TimeForBuildPhase = 15.0f;
	public float MonsterSpawnDelay = 0.8f;
	public float TimeBetweenWaves = 7.0f;

	[Header("Speeds")]
	public float MonsterSpeedMultiplier = 1.0f;
	public float SpeedToFocusOnNexus = 25;

	[Header("Rewards")]
	public int WaveCompleteCoinBonus = 100;
	public int GoldPerMonsterKill = 5;
}
