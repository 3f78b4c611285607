/*
 * Holds one weapon type's settings as an asset, looked up by its asset name through WeaponCfgDb.
 */
using UnityEngine;

/// <summary>
/// Configuration for a weapon type
/// </summary>
public class WeaponCfg : ScriptableObject
{
    [Header("Logistics")]
    public string VisibleName;
    [TextArea(3, 10)] 
    public string Description;

    [Header("Graphics")]
    public Weapon WeaponPrefab;
    public Projectile ProjectilePrefab;
    public Sprite WeaponIcon;

    [Header("Economy")]
    public int GemCost;
    /// <summary>
    /// Weapon allocates this many resources before each shot and resets its count to zero after
    /// firing.
    /// </summary>
    public int ResourceCost;

    [Header("Combat")]
    public float AttackSpeed;
    public int Strength;
    public float ProjectileSpeed;
    public float ProjectileLifetime;

    public bool IsEnabled;
}
