/*
 * Per-monster asset: SetCfg copies health and speed from it, and attacks read its combat values.
 */
using UnityEngine;

public class MonsterCfg : ScriptableObject
{
	public Monster MonsterPrefab;

	[Header("Logistics")]
	public int Tier;
	public float Placement;

	[Header("Vitals")]
	public int MaxHealth;

	[Header("Locomotion")]
	public float WalkSpeed;
	public float MoveNextPathIdxDistance = 1.0f;

	[Header("Combat")]
	public float AttackSpeed = 3;
	public int Strength = 1;
	public int NumOfHitsBeforeDeath = 3;
}
