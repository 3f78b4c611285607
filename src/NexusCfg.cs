using UnityEngine;

/// <summary>
/// Stores configuration for a level's nexus
/// </summary>
public class NexusCfg : ScriptableObject 
{
    /// <summary>
    /// The nexus radius
    /// </summary>
    public float NexusRadius = 4.18f;

    /// <summary>
    /// Unadjusted top health amount
    /// </summary>
    public int NexusHealth = 100;

}
