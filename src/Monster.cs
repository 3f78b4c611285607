/*
 * NavMesh-driven enemy whose state comes from a MonsterCfg passed to SetCfg, which must be called
 * before anything else. Movement calls set the agent's speed from the configured walk speed.
 * AttackNexus sends the monster to a random point near the nexus and starts a coroutine that stops
 * the monster there. The coroutine then strikes the nexus at AttackSpeed hits per second, until
 * the monster dies or reaches its hit limit. Deaths from player damage and from the hit limit are
 * both reported to GameManager.KillMonster, with a flag that tells them apart.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class Monster : MonoBehaviour
{
    public MonsterCfg Cfg { get; private set; }
    public int Health { get; private set; }
    public float WalkSpeed { get; private set; }
    /// <summary>
    /// Derived from Health, so Kill's setting Health to 0 also ends the attack loop.
    /// </summary>
    public bool IsDead { get { return Health <= 0; } }
    public bool IsAttackingNexus { get; private set; }
    public NavMeshAgent NavAgent { get; private set; }
    public int MapNodeIndex { get; private set; }
    protected Animator animatorComponent;
    public Transform AbsolutePositionTransform;

    [Header("Animations")]
    public string[] AttackAnimations;
    public string MoveTriggerName;
    public string IdleAnimation;

    /// <summary>
    /// Caches the animator and agent that MoveTo, Stop and DoAttack use, and resets health, speed
    /// and path progress.
    /// </summary>
    public void SetCfg(MonsterCfg cfg)
    {
        animatorComponent = GetComponentInChildren<Animator>();
        Health = cfg.MaxHealth;
        WalkSpeed = cfg.WalkSpeed;
        NavAgent = GetComponent<NavMeshAgent>();
        NavAgent.speed = WalkSpeed;
        MapNodeIndex = 0;
        Cfg = cfg;
    }

    public void SetSpeedMultiplier(float multiplier)
    {
        if (NavAgent == null) return;
        NavAgent.speed = Cfg.WalkSpeed * multiplier;
    }

    public void ResetSpeedMultiplier()
    {
        if (NavAgent == null) return;
        NavAgent.speed = Cfg.WalkSpeed;
    }

    public virtual void OnMonsterSpawned() { }

    public virtual void Hit(int damage)
    {
        Health -= damage;

        GameUIController.Inst.ThrowDamageText(AbsolutePositionTransform.position, damage);
        
        // Only the hit that takes health to zero or below reports the kill to GameManager.
        if (Health <= 0 && Health + damage > 0) { GameManager.Inst.KillMonster(this, true); }
    }

    public virtual void Kill()
    {
        Health = 0;
        // Destroys the GameObject immediately, which also stops its coroutines.
        Destroy(gameObject);
    }

    protected virtual void DoAttack()
    {
        if (AttackAnimations == null || AttackAnimations.Length == 0) return;

        int attack_idx = Random.Range(0, AttackAnimations.Length);
        animatorComponent.Play(AttackAnimations[attack_idx]);
        // The nexus is hit at a point 0.2 units in front of the monster.
        GameManager.Inst.GetNexus().Hit(transform.position + (transform.forward * 0.2f), Cfg.Strength);
    }

    public void MoveTo(Vector3 destination, float speedMultiplier = 1.0f)
    {
        animatorComponent.SetBool(MoveTriggerName, true);
        NavAgent.SetDestination(destination);
        // Multiplies the walk speed, as SetSpeedMultiplier does, so repeated calls do not compound.
        NavAgent.speed = Cfg.WalkSpeed * speedMultiplier;
    }

    public void Stop()
    {
        StopAllCoroutines();

        NavAgent.isStopped = true;
        animatorComponent.Play(IdleAnimation);
    }

    public void AttackNexus(NexusController nexus)
    {
        Vector3 target = nexus.transform.position;
        // Picks a random point within a square of ±NexusRadius around the nexus, so attackers
        // spread out.
        target.x += nexus.Cfg.NexusRadius * Random.Range(-1.0f, 1.0f);
        target.z += nexus.Cfg.NexusRadius * Random.Range(-1.0f, 1.0f);

        NavAgent.SetDestination(target);

        IsAttackingNexus = true;
        StartCoroutine(AttackingNexusRoutine());
    }

    private IEnumerator AttackingNexusRoutine()
    {
        // Exits before the division below; with an AttackSpeed of 0 the monster walks to the nexus
        // but never attacks.
        if (Cfg.AttackSpeed == 0) yield break;
        float t = 0;
        // Seconds between hits; the default AttackSpeed of 3 gives one hit about every 0.33
        // seconds.
        float attackDelay = 1 / Cfg.AttackSpeed;
        const float attackAnimDelay = 1.6f;
        // Waits 1.6 seconds of walking before turning to face the nexus and halting.
        while (t < attackAnimDelay)
        {
            t += Time.deltaTime;
            yield return null;
        }

        // Look at Nexus
        NexusController nexus = GameManager.Inst.GetNexus();
        transform.LookAt(new Vector3()
        {
            x = nexus.transform.position.x,
            y = transform.position.y,
            z = nexus.transform.position.z,
        });

        // Starting at the full delay puts the first hit one interval after the monster halts.
        t = attackDelay;

        NavAgent.isStopped = true;
        int hitCount = 0;

        while (!IsDead)
        {
            if (t < 0)
            {
                DoAttack();
                hitCount++;

                // With NumOfHitsBeforeDeath at 3, the third hit removes the monster, and that
                // death is not counted as a player kill.
                if (hitCount >= Cfg.NumOfHitsBeforeDeath)
                {
                    GameManager.Inst.KillMonster(this, false);
                    yield break;
                }

                t = attackDelay;
            }

            t -= Time.deltaTime;         
            yield return null;
        }
    }

    public void GoToNextPathIndex()
    {
        MapNodeIndex++;
    }
}
