using UnityEngine;

/// <summary>
/// Holds the base's health, which monsters reduce on hit.
/// </summary>
public class NexusController : MonoBehaviour
{
    /// <summary>
    /// The current health of this nexus controller
    /// </summary>
	public int Health { get; private set; }

    /// <summary>
    /// The maximum health that this nexus controller can have
    /// </summary>
    public int MaxHealth { get { return Cfg.NexusHealth; } }

    /// <summary>
    /// If true the controller prevents death just before losing
    /// </summary>
    public bool IsImmortal = false;

    public NexusCfg Cfg;

	void Awake()
    {
        // Starts at full health from the config, so Cfg must be set before Awake.
        Health = Cfg.NexusHealth;
    }

	/// <summary>
	/// Called when the nexus is hit by a monster
	/// </summary>
	/// <param name="hitPos">Position of hit.</param>
	/// <param name="damage">The amount of damage that occurred</param>
    public void Hit(Vector3 hitPos, int damage)
    {
        // Last ditch immortality gag
        if (IsImmortal && Health - damage <= 0)
        {
            // When immortal, a killing blow leaves health at 1. Otherwise health can go to zero or
            // below.
            Health = 1;
        }
        else
        {
            Health -= damage;
        }
    }

	void OnDrawGizmos()
	{
        if (Cfg == null) { return; }

		//Draw Affection Radius
		Gizmos.DrawWireSphere (transform.position, Cfg.NexusRadius);
	}

}
