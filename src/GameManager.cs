/*
 * Runs the session as one coroutine, GameTick. It waits for the tutorial, then loops build phase,
 * attack phase and post-wave phase until the nexus dies or the goal wave is cleared. PreGameInit
 * must run first: it creates the MonsterManager and finds the tagged weapons-manager and nexus
 * objects that the phases use. Gold and resources live in SessionPlayerData and change only
 * through the helper methods. Other scripts read the phase, the counters and Inst, and the
 * camera's PlayerHasControl is switched on here after the tutorial and off on loss.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared by RestartGame before the scene reloads.
    /// </summary>
    public static GameManager Inst { get; private set; }
    public GameplayCfg GameCfg;

    public static readonly int LAYER_PATH_WALLS = 12;
    
    public bool GameInitialized { get; private set; }
    public bool GameHasStarted { get; private set; }
    public WavePhase CurrentWavePhase { get; private set; }
    public PlayerData SessionPlayerData { get; private set; }
    public float TimeRemainingForNextWave { get; private set; }
    public int MonstersKilledThisWave { get; private set; }
    public int GoldRecievedThisWave { get; private set; }
    public int MonstersRemaining
    {
        get
        {
            // Before the game starts it answers 999 and skips monsterManager.
            if (!GameHasStarted) return 999;
            return monsterManager.MonstersToSpawnThisWave.Count + monsterManager.SpawnedMonsters.Count;
        }
    }

    public int NexusHealth
    {
        get
        {
            // Reports full health (100) while no nexus has been found, so the loss checks cannot
            // trigger early.
            if (nexusController == null) return 100;
            return nexusController.Health;
        }
    }

    public int CurrentWave;
    public int GoalWave;
    public bool IsEndlessMode;

    /// <summary>
    /// Set to the configured time and counted down by DoBuildPhase; it is public so other scripts
    /// can read the remaining build time.
    /// </summary>
    [HideInInspector] public float buildPhaseTime;
    private MonsterManager monsterManager;
    private WeaponsManager weaponsManager;
    private NexusController nexusController;

    void Awake()
    {
        Inst = this;
    }

    void Start()
    {
        StartGame();
    }

    public NexusController GetNexus()
    {
        return nexusController;
    }

    #region GAME INIT
    /// <summary>
    /// Uses FindGameObjectWithTag, so the WeaponsManager and Nexus tags must exist in the scene, or
    /// the GetComponent calls fail. Starting gold is fixed at 100.
    /// </summary>
    private void PreGameInit()
    {
        monsterManager = new MonsterManager();
        monsterManager.Initialize();

        GameObject wepManagerGO = GameObject.FindGameObjectWithTag("WeaponsManager");
        weaponsManager = wepManagerGO.GetComponent<WeaponsManager>();

        GameObject nexusGO = GameObject.FindGameObjectWithTag("Nexus");
        nexusController = nexusGO.GetComponent<NexusController>();

        SessionPlayerData = new PlayerData();
        SessionPlayerData.gold = 100;

        CurrentWavePhase = WavePhase.NONE;
        GameInitialized = true;
    }
    #endregion

    public void StartGame()
    {
        PreGameInit();
        StartCoroutine(GameTick());
    }

    private void GoToNextWave()
    {
        MonstersKilledThisWave = 0;
        GoldRecievedThisWave = 0;

        // CurrentWave is incremented before the monster manager is set up for it, so the first
        // call, from DoStartGame, prepares wave 1 when CurrentWave starts at 0.
        CurrentWave++;
        monsterManager.SetupForWave(CurrentWave);
    }

    public void EndGame(bool gameWon)
    {
        monsterManager.ShutDown();
        // The monster manager is shut down before the win or lose coroutine starts.
        if (gameWon) { StartCoroutine(DoGameWin()); }
        else { StartCoroutine(DoGameLose()); }
    }
    
    #region Game Phases
    private IEnumerator GameTick()
    {
        yield return DoStartGame();

        while (GameInitialized)
        {
            // Computed before the wave runs; CurrentWave is incremented only after a non-final
            // wave, so with GoalWave 5 the last wave is the one where CurrentWave >= 5.
            bool IsLastWave = (IsEndlessMode == false) && (CurrentWave >= GoalWave);
            CurrentWavePhase = WavePhase.NONE;
            yield return DoPreWaveIntro();

            CurrentWavePhase = WavePhase.BUILD;
            yield return DoBuildPhase();
            CurrentWavePhase = WavePhase.ATTACK;
            yield return DoAttackPhase();

            // Checked before IsLastWave, so a nexus destroyed during the final wave still counts
            // as a loss.
            if (NexusHealth <= 0)
            {
                EndGame(false);
                yield break;
            }

            if (IsLastWave) 
            { 
                EndGame(true); 
                yield break;
            }
            else
            {
                CurrentWavePhase = WavePhase.POSTWAVE;
                yield return DoPostWavePhase();
                GoToNextWave();
            }
            
            yield return null;
        }

        yield return null;
    }

    private IEnumerator DoStartGame()
    {
        Debug.Log("Starting Game...");

        MusicController.Inst.PlayTutorialClip();
        GameUIController.Inst.ShowTutorialWindow();
        // Polls each frame until the tutorial window is deactivated, for example through
        // ContinueTutorial.
        while (GameUIController.Inst.TutorialWindow.activeInHierarchy) { yield return null; }

        CameraController.Inst.PlayerHasControl = true;

        GoToNextWave();
        GameHasStarted = true;
        yield return null;
    }

    private IEnumerator DoPreWaveIntro()
    {
        Debug.Log("Pre-Wave Intro...");
        yield return null;
    }

    private IEnumerator DoBuildPhase()
    { 
        Debug.Log("Build Phase..."); 
        MusicController.Inst.PlayBuildClip();
        weaponsManager.EnableBuildMode();
        buildPhaseTime =  GameCfg.TimeForBuildPhase;

        while (buildPhaseTime > 0) 
        {
            // RestartGame clears GameInitialized, which ends the countdown early.
            if (!GameInitialized) break;

            buildPhaseTime -= Time.deltaTime; 
            yield return null;
        }
        weaponsManager.DisableBuildMode();
    }

    private IEnumerator DoAttackPhase()
    { 
        Debug.Log("Attack Phase...");
        MusicController.Inst.PlayAttackClip();
        monsterManager.BeginSpawningMonstersThisWave();

        while (!monsterManager.WaveFinished)
        {
            if (!GameInitialized) break;
            if (NexusHealth <= 0) break;
            yield return null;
        } 

        monsterManager.EndSpawningMonstersThisWave();
        yield return null;
    }

    private IEnumerator DoGameWin()
    { 
        Debug.Log("GAME WIN!");
        yield return null;
    }

    private IEnumerator DoGameLose()
    {
        Debug.Log("GAME LOSE!");
        MusicController.Inst.PlayEndGameClip();

        CameraController.Inst.PlayerHasControl = false;
        // Half speed also halves deltaTime, so the pan to the nexus slows down. WaitForSeconds(3)
        // counts scaled time and so lasts about 6 real seconds.
        Time.timeScale = 0.5f;

        // Loops until MoveTowards reports that the camera focus is within 0.3 units of the nexus.
        while(!CameraController.Inst.MoveTowards(nexusController.transform.position, GameCfg.SpeedToFocusOnNexus))
        {
            yield return null;
        }

        yield return new WaitForSeconds(3.0f);
        Time.timeScale = 1f;
        GameUIController.Inst.ShowGameLose();
        yield return null;
    }

    private IEnumerator DoPostWavePhase()
    {
        MusicController.Inst.PlayWaveCompleteSFX();
        MusicController.Inst.PlayBuildClip();

        TimeRemainingForNextWave = GameCfg.TimeBetweenWaves;
        // Payout is the wave bonus plus kills times gold per kill, e.g. 100 + 12 * 5 = 160.
        // GivePlayerGold adds the amount to GoldRecievedThisWave, once.
        GivePlayerGold(GameCfg.WaveCompleteCoinBonus + (MonstersKilledThisWave * GameCfg.GoldPerMonsterKill));

        GameUIController.Inst.ShowPostWave();
        // This fixed wait comes before the countdown, so the post-wave screen lasts 4.5 seconds
        // plus TimeBetweenWaves, for example 11.5 seconds with the default of 7.
        yield return new WaitForSeconds(4.5f);
        
        while (TimeRemainingForNextWave > 0)
        {
            TimeRemainingForNextWave -= Time.deltaTime;
            yield return null;
        }
        GameUIController.Inst.HidePostWave();

        yield return null;
    }
    #endregion

    #region Player Data Changes
    public void GivePlayerGold(int amount)
    {
        SessionPlayerData.ApplyGoldDelta(amount);
        GoldRecievedThisWave += amount;
    }

    public void RemovePlayerGold(int amount)
    {
        // Unlike GivePlayerGold, this does not change GoldRecievedThisWave.
        SessionPlayerData.ApplyGoldDelta(-amount);
    }

    public void GivePlayerResources()
    {
        SessionPlayerData.ApplyResDelta(GameCfg.BaseResourcesPerClick);
    }

    public void GivePlayerResources(int amount)
    {
        SessionPlayerData.ApplyResDelta(amount);
    }

    private void RemovePlayerResources(int amount)
    {
        SessionPlayerData.ApplyResDelta(-amount);
    }

    /// <summary>
    /// Spends and returns the smaller of the request and the current resources, or 0 when resources
    /// are at or below 0. Example: with 7 resources, a request for 10 spends and returns 7.
    /// </summary>
    public int AllocateResources(int amount)
    {
        if (SessionPlayerData.resources >= amount)
        {
            RemovePlayerResources(amount);
            return amount;
        }
        else
        {
            if (SessionPlayerData.resources > 0)
            {
                int toSpend = SessionPlayerData.resources;
                RemovePlayerResources(toSpend);
                return toSpend;
            }
        }

        return 0;
    }
    #endregion

    public void KillMonster(Monster m, bool killedByPlayer = true)
    {
        if (killedByPlayer)
        {
            // Kills with killedByPlayer false, such as a monster dying after its hits on the
            // nexus, don't count toward the kill gold paid after the wave.
            MonstersKilledThisWave++;
        }

        monsterManager.KillMonster(m);
    }

    public void RestartGame()
    {
        // Clearing GameInitialized stops GameTick's loop and any running phase countdown before
        // scene 0 reloads.
        GameHasStarted = false;
        GameInitialized = false;
        Inst = null;
        SceneManager.LoadScene(0);
    }

    public void ContinueTutorial()
    {
        GameUIController.Inst.HideTutorialWindow();
    }
}
