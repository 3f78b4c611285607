using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A turret that tracks monsters inside its trigger sphere and fires once it has collected its
/// resource cost from the shared pool.
/// </summary>
public class Weapon : MonoBehaviour
{
    /// <summary>
    /// Trigger sphere added to weapon prefab
    /// </summary>
    [HideInInspector]
    public SphereCollider TriggerSphere;

    public bool LockYLook = true;
    public Transform TurretHead;

    public WeaponCfg Cfg { get; private set; }

    /// <summary>
    /// How much resources have been allocated for firing this weapon's next shot
    /// </summary>
    public int ResourcesAllocated { get; private set; }

    [Header("Default Projectile Stuff")]
    /// <summary>
    /// If true use the projectile of this controller for fire control instead of custom override
    /// </summary>
    public bool UseDefaultFire = false;
    public float ProjectileSpawnDist;
    public Transform ProjectileSpawn;

    [Header("Audio")]
    public AudioSource FireSFX;
    public UnityEvent OnFire;

    private bool HasEnoughResources
    {
        get
        {
            if (Cfg == null) { return false; }
            return ResourcesAllocated >= Cfg.ResourceCost;
        }
    }

    private Monster CurrentTarget;
    private List<Monster> Targets; int TargetIdxCache;
    private UIResourceFloater ResourceIndicator;

    /// <summary>
    /// Must be called before Update does anything, because Targets and ResourceIndicator start out
    /// null.
    /// </summary>
    public virtual void OnWeaponSpawned(WeaponCfg cfg)
    {
        Cfg = cfg;
        Targets = new List<Monster>();

        TriggerSphere = GetComponentInChildren<SphereCollider>();
        ResourceIndicator = GameUIController.Inst.CreateResourceFloater(this);
    }

    /// <summary>
    /// Subclasses override this for custom fire. It runs when UseDefaultFire is false.
    /// </summary>
    protected virtual IEnumerator DoFire()
    {
        yield return null;
    }

    /// <summary>
    /// Attempt to get the next visible target
    /// </summary>
    /// <returns>True if we found a target</returns>
    private bool GetNextTarget()
    {
        // Check if we can still see the target
        if (CurrentTarget != null && CurrentTarget.IsDead == false && !ViewIsObstructed(CurrentTarget))
        {
            // Returns false while the current target is still valid, so Update does not restart
            // the attack routine every frame.
            return false;
        }

        // Unset the current target and grab the next one
        CurrentTarget = null;
        // The whole list is scanned, so the last visible living monster becomes the target.
        for (int i = 0; i < Targets.Count; i++)
        {
            Monster m = Targets[i];
            if (m == null || m.IsDead || ViewIsObstructed(m))
            {
                continue;
            }
            CurrentTarget = m;
        }

        return CurrentTarget != null;
    }

    private bool ViewIsObstructed(Monster m)
    {
        // Check for terrain between weapon + target
        Ray r = new Ray(TurretHead.transform.position, m.transform.position - TurretHead.transform.position);
        // The check ray is only as long as the trigger radius and hits only path walls.
        return Physics.Raycast(r, TriggerSphere.radius, 1 << GameManager.LAYER_PATH_WALLS);
    }

    protected void Update()
    {
        if (TurretHead == null || Targets == null || ResourceIndicator == null)
        {
            return;
        }

        // Rotate weapon graphic...
        bool hasTarget = false;
        if (Targets.Count > 0)
        {
            if (GetNextTarget())
            {
                if (attackRoutine != null)
                {
                    StopCoroutine(attackRoutine);
                    attackRoutine = null;
                }

                // Restarts the attack only when the target changes, which also resets the
                // cooldown.
                attackRoutine = StartCoroutine(DoAttackRoutine());
            }

            if (CurrentTarget != null)
            {
                hasTarget = true;

                Vector3 lookPos = CurrentTarget.transform.position; 
                if (LockYLook)
                {
                    lookPos.y = TurretHead.position.y;
                }
                TurretHead.LookAt(lookPos);
            }
        }

        // Deactivate resource indicator...
        ResourceIndicator.gameObject.SetActive(hasTarget);

        // Go back to front
        if (hasTarget == false)
        {
            // With no target, the head eases back to its rest rotation by 10% per frame.
            TurretHead.localRotation = Quaternion.Slerp(TurretHead.localRotation, Quaternion.identity, 0.1f);
        }
    }

	/// <summary>
	/// Assign any monsters within range to the target list
	/// </summary>
	/// <param name="other">Other.</param>
	protected void OnTriggerEnter(Collider other)
	{
		Monster mobCo = other.gameObject.GetComponent<Monster>();
		if (mobCo == null || mobCo.IsDead) { return; }

		Targets.Add(mobCo);
	}

    /// <summary>
    /// Remove monster from targeting list
    /// </summary>
    /// <param name="other"></param>
    protected void OnTriggerExit(Collider other)
    {
        Monster mobCo = other.gameObject.GetComponent<Monster>();
        if (mobCo == null) { return; }

        if (Targets.Contains(mobCo))
        {
            Targets.Remove(mobCo);
            TargetIdxCache = 0;

            if (CurrentTarget == mobCo)
            {
                CurrentTarget = null;
            }
        }
    }

    private void TryAllocatingResources()
    {
        int numResourcesToAllocate = Cfg.ResourceCost - ResourcesAllocated;
        if (numResourcesToAllocate == 0) { return; }
        // The pool may grant less than requested, so allocation can take several frames.
        ResourcesAllocated += GameManager.Inst.AllocateResources(numResourcesToAllocate);
    }

    private void PlayFireSFX()
    {
        FireSFX.Play();
    }

    private Coroutine attackRoutine;
    protected IEnumerator DoAttackRoutine()
    {
        float attackCooldown = 0;
        float attackDelay = 1.0f / Cfg.AttackSpeed;

        // The first shot waits one full delay. Example: AttackSpeed 2 gives 0.5 s.
        attackCooldown = attackDelay; // Delay start so things dont fire right as they're animating directionally onto targets

        while (CurrentTarget != null && CurrentTarget.IsDead == false)
        {
            if (HasEnoughResources)
            {
				if (attackCooldown <= 0)
                {
                    PlayFireSFX();

                    if (UseDefaultFire)
                    {
                        yield return DoProjectileFire();
                    }
                    else
                    {
                        yield return DoFire();
                    }

                    // Reset resources
                    ResourcesAllocated = 0;

                    // Raise attack callback
                    OnFire.Invoke();

                    attackCooldown = attackDelay;
                }
                attackCooldown -= Time.deltaTime;
            }
            else
            {
                TryAllocatingResources();
            }
            yield return null;
        }

        yield return null;
    }

    protected IEnumerator DoProjectileFire()
    {
        if (Cfg.ProjectilePrefab == null)
        {
            yield break;
        }

        Projectile newProjectile = Instantiate(Cfg.ProjectilePrefab);
		newProjectile.transform.position = ProjectileSpawn.position;
        newProjectile.transform.forward = ProjectileSpawn.forward;
        Vector3 fireDir = CurrentTarget.transform.position - TurretHead.transform.position;
        // The projectile flies along ProjectileSpawn.forward, which was set just above.
        newProjectile.FireTo(CurrentTarget.transform, fireDir, Cfg.ProjectileSpeed, Cfg.ProjectileLifetime, Cfg.Strength);

        yield return null;
    }
}
