using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Wraps up functionality for the game's monsters.
/// </summary>
public class MonsterManager
{
    /// <summary>
    /// Raised after the monster is registered, configured and given a health gauge.
    /// </summary>
    public event MonsterEventDelegate OnMonsterSpawned;
    /// <summary>
    /// Raised after the monster is killed and removed from SpawnedMonsters.
    /// </summary>
    public event MonsterEventDelegate OnMonsterKilled;

    /// <summary>
    /// If true, wave is already finished spawning monsters and needs to be restarted
    /// </summary>
    [HideInInspector] public bool WaveFinished = false;

    /// <summary>
    /// List of monster Ids to spawn for current wave
    /// </summary>
    public List<string> MonstersToSpawnThisWave { get; private set; }

    /// <summary>
    /// List of spawned wave
    /// </summary>
    public List<Monster> SpawnedMonsters { get; private set; }

    /// <summary>
    /// Cache for monster path
    /// </summary>
    private UnityEngine.AI.NavMeshPath MonsterPath;

    /// <summary>
    /// Cache for wave loop coroutine
    /// </summary>
    private Coroutine waveTickRoutine;

    /// <summary>
    /// Time left until the next monster is spawned
    /// </summary>
    private float nextSpawnTime = 999f;

    /// <summary>
    /// Must run before SpawnMonster, KillMonster or the wave routine, since they all use
    /// SpawnedMonsters.
    /// </summary>
    public void Initialize()
    {
        SpawnedMonsters = new List<Monster>();
        Debug.Log("Initialized Monster Manager...");
    }

    /// <summary>
    /// Stops the wave routine first so it cannot tick or spawn monsters after they are frozen.
    /// </summary>
    public void ShutDown()
    {
        if (waveTickRoutine != null)
        {
            GameManager.Inst.StopCoroutine(waveTickRoutine);

        }
        StopAllMonsters();
    }

    /// <summary>
    /// Looks the monster up by config id and quietly does nothing if the id is unknown or there is
    /// no grid map.
    /// </summary>
    public void SpawnMonster(string monsterName)
    {
        MonsterCfg cfg = MonsterCfgDb.Inst.GetMonsterCfgById(monsterName);
        if (cfg == null) { return; }

        if (cfg.MonsterPrefab == null)
        {
            Debug.LogError("Failed to spawn monster, cfg contains no prefab!");
            return;
        }

        GridMap nodeMap = GridMap.Inst;
        if (nodeMap == null) { return; }

        // Setup position
        Vector3 spawnPos = nodeMap.StartNode.transform.position;
        Vector3 spawnHeading = nodeMap.StartNode.transform.eulerAngles;

        // Instantiate
        Monster newMonster = GameObject.Instantiate(cfg.MonsterPrefab, spawnPos, Quaternion.Euler(spawnHeading));

        // Register and initialize the monster
        SpawnedMonsters.Add(newMonster);
        // Configures the monster before OnMonsterSpawned so the spawn hook can read its cfg.
        newMonster.SetCfg(cfg);

        newMonster.OnMonsterSpawned();

        // Bind gauge UI to monster
        UIMonsterHealthGauge gauge = GameUIController.Inst.CreateMonsterHealthGauge();
        gauge.SetOwner(newMonster);

        // Raise callbacks
        if (OnMonsterSpawned != null) { OnMonsterSpawned(newMonster); }
    }

    /// <summary>
    /// Freeze all monsters in place without destroying them
    /// </summary>
    public void StopAllMonsters()
    {
        if (SpawnedMonsters == null || SpawnedMonsters.Count == 0) { return; }
        for (int i = 0; i < SpawnedMonsters.Count; i++)
        {
            SpawnedMonsters[i].Stop();
        }
    }

    /// <summary>
    /// Kills the monster, drops it from SpawnedMonsters and then raises OnMonsterKilled.
    /// </summary>
    public void KillMonster(Monster monster)
    {
        monster.Kill();
        SpawnedMonsters.Remove(monster);

        if (OnMonsterKilled != null) { OnMonsterKilled(monster); }
    }

    /// <summary>
    /// Kills all monsters in the current game level
    /// </summary>
    public void KillAllMonsters()
    {
        // Entries stay in SpawnedMonsters here; TickMonsters skips monsters that are dead.
        if (SpawnedMonsters == null) { return; }

        for (int i = 0; i < SpawnedMonsters.Count; i++)
        {
            SpawnedMonsters[i].Kill();
        }
    }

    /// <summary>
    /// The cast truncates toward zero. Example: scalar 1.5, wave 5, rank max 3, 10 tiers, range 4
    /// gives 5 - 0.3*4 = 3.8, then 3.8*1.5 = 5.7, so 5 monsters.
    /// </summary>
    private int CalcNumMonstersToSpawn(float scalar, int waveNum, float monsterRankMax, float maxTiers, int difRange)
    {
        // The clamp keeps the base at 1 or more, so a positive scalar of 1 or above always gives
        // at least one monster.
        int numberOfMonstersToSpawn = (int)(scalar * Mathf.Clamp(waveNum - (monsterRankMax / maxTiers) * difRange, 1, 999));
        return numberOfMonstersToSpawn;
    }

    /// <summary>
    /// Calculate the number of monsters that can be spawned in the current wave and then store
    /// which ones are allowed to spawn based on the current wave progression
    /// </summary>
    public void SetupForWave(int waveNum)
    {
        float maxTiers = GameManager.Inst.GameCfg.TotalTiers;
        // Wave progress measured in tiers. Example: wave 5 with 10 tiers gives 0.5.
        float prog = waveNum / maxTiers;

        float batchLow = GameManager.Inst.GameCfg.BatchSizeLow;
        float batchHigh = GameManager.Inst.GameCfg.BatchSizeHigh;

        float monsterRankMin = prog - batchLow;
        float monsterRankMax = prog + batchHigh;

        // Both ends of the rank window stay within 0 to maxTiers.
        monsterRankMin = Mathf.Clamp(monsterRankMin, 0, maxTiers);
        monsterRankMax = Mathf.Clamp(monsterRankMax, 0, maxTiers);

        // Floor and ceiling widen the window to whole tiers, so every config that could fall in it
        // is gathered.
        int tierMin = Mathf.FloorToInt(monsterRankMin);
        int tierMax = Mathf.CeilToInt(monsterRankMax);

        List<MonsterCfg> validConfigs = new List<MonsterCfg>();
        for (int i = tierMin; i <= tierMax; i++)
        {
            MonsterCfg[] cfgs = MonsterCfgDb.Inst.GetMonsterCfgsByTier(i);
            if (cfgs.Length == 0) { continue; }
            validConfigs.AddRange(cfgs);
        }

        // Work out how many monsters are possible to spawn (clamped to not go below 1)
        if (MonstersToSpawnThisWave == null)
        { MonstersToSpawnThisWave = new List<string>(); }
        MonstersToSpawnThisWave.Clear();

        int maxNumMonsters = CalcNumMonstersToSpawn(
            scalar: GameManager.Inst.GameCfg.MonsterCountScalar,
            waveNum: waveNum,
            monsterRankMax: monsterRankMax,
            maxTiers: maxTiers,
            difRange: GameManager.Inst.GameCfg.TierDifficultyRange
        );

        // Widens the window by 0.25 on each side until at least one gathered config's Tier +
        // Placement falls inside it, or until it spans 0 to maxTiers and can widen no more.
        while (BatchSizeTooSmall(validConfigs, monsterRankMin, monsterRankMax) && (monsterRankMin > 0 || monsterRankMax < maxTiers))
        {
            monsterRankMin -= 0.25f;
            monsterRankMax += 0.25f;
            if (monsterRankMin < 0) { monsterRankMin = 0; }
            if (monsterRankMax > maxTiers) { monsterRankMax = maxTiers;}
        }

        // Draws at random with replacement, so one monster id can appear several times in a wave;
        // once no config is left in the pool the wave keeps what was drawn.
        while (MonstersToSpawnThisWave.Count < maxNumMonsters && validConfigs.Count > 0)
        {
            int randomIdx = Random.Range(0, validConfigs.Count);
            MonsterCfg cfg = validConfigs[randomIdx];
            float combinedIndex = cfg.Tier + cfg.Placement;
            // Out-of-window configs are dropped from the pool so they are not drawn again.
            if (combinedIndex < monsterRankMin || combinedIndex > monsterRankMax)
            {
                validConfigs.Remove(cfg);
                continue;
            }
            MonstersToSpawnThisWave.Add(cfg.name);
        }

        Debug.LogFormat("Setup Monster Wave: {0}", waveNum);
        Debug.LogFormat("Progress Sample: {0}", prog);
        Debug.LogFormat("Tier Min: {0}", tierMin);
        Debug.LogFormat("Tier Max: {0}", tierMax);
        Debug.LogFormat("Rank Min: {0}", monsterRankMin);
        Debug.LogFormat("Rank Max: {0}", monsterRankMax);
    }

    private bool BatchSizeTooSmall(List<MonsterCfg> cfgs, float min, float max)
    {
        for (int i = 0; i < cfgs.Count; i++)
        {
            MonsterCfg cfg = cfgs[i];
            float combinedIndex = cfg.Tier + cfg.Placement;
            if (combinedIndex >= min && combinedIndex <= max) { return false; }
        }

        return true;
    }

    /// <summary>
    /// Resets WaveFinished and starts the per-frame wave loop on GameManager, since this class is
    /// not a MonoBehaviour.
    /// </summary>
    public void BeginSpawningMonstersThisWave()
    {
        WaveFinished = false;
        waveTickRoutine = GameManager.Inst.StartCoroutine(WaveTickRoutine());
    }

    public void EndSpawningMonstersThisWave()
    {
        if (waveTickRoutine == null) { return; }
        GameManager.Inst.StopCoroutine(waveTickRoutine);
        waveTickRoutine = null;
    }

    /// <summary>
    /// The path index is advanced before the lookup, so targetNode becomes the next node, not the
    /// reached one.
    /// </summary>
    private void MoveMonsterToNext(Monster m, GridMapNode targetNode, GridMap map)
    {
        m.GoToNextPathIndex();
        targetNode = map.GetNodeAtIndex(m.MapNodeIndex);
        if (targetNode == null)
        {
            Debug.LogError("AGENT OFF THE GRID!!!");
            return;
        }
        m.MoveTo(targetNode.transform.position, GameManager.Inst.GameCfg.MonsterSpeedMultiplier);
    }

    private void TickMonsters(GridMap map)
    {
        // Tick through spawned monsters and see how far along paths they are
        for (int i = 0; i < SpawnedMonsters.Count; i++)
        {
            Monster m = SpawnedMonsters[i];
            if (m == null || m.IsDead) { continue; }

            GridMapNode targetNode = map.GetNodeAtIndex(m.MapNodeIndex);
            float distanceToPoint = Vector3.Distance(targetNode.transform.position, m.transform.position);

            // If they've arrived at the next node
            if (distanceToPoint < m.Cfg.MoveNextPathIdxDistance)
            {
                // If we're not at the end move the point index along,
                // else we're at the end and should attack!
                if (targetNode != map.EndNode)
                {
                    // Go to next node
                    MoveMonsterToNext(m, targetNode, map);
                }
                else
                {
                    // The check stops AttackNexus from being called again on every frame while the
                    // monster stands at the end node.
                    if (m.IsAttackingNexus == false)
                    {
                        m.AttackNexus(GameManager.Inst.GetNexus());
                    }
                }
            }
        }
    }

    private IEnumerator WaveTickRoutine()
    {
        GridMap map = GridMap.Inst;
        nextSpawnTime = GameManager.Inst.GameCfg.MonsterSpawnDelay;

        // The loop runs until the spawn queue is empty and no monsters remain, and only then sets
        // WaveFinished.
        while (MonstersToSpawnThisWave.Count > 0 || SpawnedMonsters.Count > 0)
        {
            // Bail out if the game is no longer running
            if (GameManager.Inst.GameInitialized == false ||
                GameManager.Inst.GameHasStarted == false)
            {
                yield break;
            }

            // Spawn monsters
            if (MonstersToSpawnThisWave.Count > 0)
            {
                // The countdown runs only while monsters are queued. The first spawn comes one
                // full MonsterSpawnDelay after the wave starts.
                nextSpawnTime -= Time.deltaTime;
                if (nextSpawnTime <= 0)
                {
                    TrySpawnMonster();
                    nextSpawnTime = GameManager.Inst.GameCfg.MonsterSpawnDelay;
                }
            }

            // Tick spawned monsters
            if (SpawnedMonsters.Count > 0)
            {
                TickMonsters(map);
            }

            yield return null;
        }

        WaveFinished = true;
    }

    /// <summary>
    /// Spawns in queue order, first in first out, and removes the id even when the spawn fails.
    /// </summary>
    private void TrySpawnMonster()
    {
        // Get first monster to spawn
        string monsterToSpawnId = MonstersToSpawnThisWave[0];
        SpawnMonster(monsterToSpawnId);
        MonstersToSpawnThisWave.RemoveAt(0);
    }
}
