/*
 * Each test drives the game only with clicks, axis input, pointer moves and frame waits, then
 * reads the outcome from the singletons (GameManager, GameUIController, MusicController,
 * CameraController), from named UI texts and from the monsters alive in the scene. Tests that need
 * a shorter or faster game change GameCfg values or GoalWave before Begin, ahead of the first
 * wave. Every wait goes through WaitFor's timeout, so a job that never happens fails with "timed
 * out" instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job, played through scene 0 as the player plays it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void TutorialAndItsMusicThenContinueStartsTheFirstBuildPhase()
    {
        // Before Begin the tutorial is open, its clip is playing and no wave has started. Begin's
        // Continue click must close it and make wave 1 current.
        Assert.True(GameUIController.Inst.TutorialWindow.activeSelf);
        Assert.Equal("TutorialClip", MusicController.Inst.MusicAudioSource.clip.name);
        Assert.True(MusicController.Inst.MusicAudioSource.isPlaying);
        Assert.Equal(0, Game.CurrentWave);

        Begin();

        Assert.False(GameUIController.Inst.TutorialWindow.activeSelf);
        Assert.Equal(1, Game.CurrentWave);
        Assert.All(Find("WeaponsManager").GetComponent<WeaponsManager>().worldSlots, s => Assert.True(s.transform.GetChild(0).gameObject.activeSelf));
        // The countdown is read two seconds after the build phase began and must then show 13.
        Wait(2);
        Assert.Equal("13", TextOf("BuildTime"));
    }

    [Fact]
    public void AWaveSpawnsWalksThePathEndsAndPaysOnce()
    {
        Game.GameCfg.MonsterCountScalar = 3;
        Game.GameCfg.MonsterSpeedMultiplier = 4;
        Begin();
        var spawnTimes = new List<float>();
        var seen = new HashSet<Monster>();
        int farthest = 0;
        // Spawned.Where(seen.Add) keeps only monsters not seen before, because HashSet.Add returns
        // false for one already in the set. Each spawn time is therefore taken once, in the first
        // frame the monster exists, and its position is checked in that frame.
        WaitFor(() =>
        {
            foreach (Monster m in Spawned.Where(seen.Add))
            {
                spawnTimes.Add(Time.time);
                Assert.Equal(GridMap.Inst.StartNode.transform.position, m.transform.position);
            }
            return seen.Count == 3;
        });
        // Three spawns give two gaps, and each must fall between 0.79 and 0.82 seconds.
        Assert.InRange(spawnTimes[1] - spawnTimes[0], 0.79f, 0.82f);
        Assert.InRange(spawnTimes[2] - spawnTimes[1], 0.79f, 0.82f);
        seen.First().Hit(1000);
        // Gold is read after the first monster is hit, so the rise checked at the end counts only
        // what arrives from here to the wave's end.
        int gold = Game.SessionPlayerData.gold;

        WaitFor(() =>
        {
            // DefaultIfEmpty(farthest) keeps the last maximum once no monster is left, where Max
            // on an empty sequence would throw. The result is the farthest path node any monster
            // reached.
            farthest = Spawned.Select(m => m.MapNodeIndex).DefaultIfEmpty(farthest).Max();
            return Game.CurrentWavePhase == WavePhase.POSTWAVE;
        });

        Assert.Equal(Scene0.PathNodes.Length - 1, farthest);
        // The wave's total must be 105 and the gold must rise by exactly that, so it is paid a
        // single time.
        Assert.Equal(100 + 1 * 5, Game.GoldRecievedThisWave);
        Assert.Equal(gold + 105, Game.SessionPlayerData.gold);
        WaitFor(() => TextOf("GoldRecieved") == "105", 5);
        WaitForPhase(WavePhase.BUILD);
        Assert.Equal(2, Game.CurrentWave);
    }

    [Fact]
    public void SetupForWaveQueuesTheCountRuleFromTheTierWindow()
    {
        Begin();
        Assert.Equal(new[] { "Spider_T0" }, Monsters.MonstersToSpawnThisWave);

        // Wave 10 of 4 tiers: ranks 1.5 to 3.5, and 10 - 3.5 / 4 * 5 gives 5 monsters.
        Monsters.SetupForWave(10);

        Assert.Equal(5, Monsters.MonstersToSpawnThisWave.Count);
        // Only tiers 1 to 3 may appear, so tier 0 falls outside the wave 10 window.
        Assert.All(Monsters.MonstersToSpawnThisWave, id => Assert.Contains(id, new[] { "Spider_T1", "Spider_T2", "Spider_T3" }));
    }

    [Fact]
    public void ShopOpensOnAnEmptySlotAndBuysTheShownWeapon()
    {
        Begin();
        GameObject shop = GameUIController.Inst.WeaponSelectWindow.gameObject;

        Click("Slot1");

        Assert.True(shop.activeSelf);
        // OrderBy is stable, so weapons of equal gem cost keep their order in WeaponCfgs. The
        // shop's buttons must list names in exactly that order.
        IEnumerable<string> byCost = WeaponCfgDb.Inst.WeaponCfgs.OrderBy(c => c.GemCost).Select(c => c.VisibleName);
        Assert.Equal(byCost, shop.GetComponent<UIWeaponSelectController>().ScrollView.content.GetComponentsInChildren<UIWeaponButton>().Select(b => b.BtnText.text));
        Assert.Equal("Crossbow", TextOf("WeaponName"));
        Assert.Equal("25", TextOf("WeaponGemCost"));

        Click("Purchase");

        WorldWeaponSlot slot = Find("Slot1").GetComponent<WorldWeaponSlot>();
        // Buying the 25-gem crossbow takes the gold from 100 to 75.
        Assert.Equal(75, Game.SessionPlayerData.gold);
        Assert.True(slot.IsOccupied);
        Assert.NotNull(slot.GetComponentInChildren<Weapon_Crossbow>());
        Assert.False(shop.activeSelf);
        // Clicking an occupied slot must not reopen the shop.
        Click("Slot1");
        Assert.False(shop.activeSelf);
    }

    [Fact]
    public void ShopRefusesWhatCannotBeHadAndClosesOnACameraMoveOrTheAttack()
    {
        Begin();
        GameObject shop = GameUIController.Inst.WeaponSelectWindow.gameObject;
        Click("Slot2");
        Button purchase = Find("Purchase").GetComponent<Button>();

        Click("Radar Array");
        // With Radar Array selected, Purchase is not interactable. The UI Button's OnPointerClick
        // then skips onClick, which leaves the gold at 100 and the shop open.
        Assert.False(purchase.interactable);
        Click("Purchase");
        Assert.Equal(100, Game.SessionPlayerData.gold);
        Assert.True(shop.activeSelf);

        WeaponCfg crossbow = WeaponCfgDb.Inst.GetWeaponCfgById("Weapon_Crossbow");
        crossbow.IsEnabled = false;
        // The disabled flag is set on the config object that WeaponCfgDb.Inst hands out, so
        // finally puts it back even when an assert fails.
        try
        {
            Click("Crossbow");
            Assert.Equal("Crossbow (Not Available)", TextOf("WeaponName"));
            Assert.False(purchase.interactable);
        }
        finally { crossbow.IsEnabled = true; }

        // One frame of horizontal camera input is enough to close the shop.
        Input.SetAxis("Horizontal", 1);
        Engine.Frame();
        Input.SetAxis("Horizontal", 0);
        Assert.False(shop.activeSelf);

        Click("Slot2");
        Assert.True(shop.activeSelf);
        WaitForPhase(WavePhase.ATTACK);
        // The shop is checked one frame after the attack phase begins, and a slot click in that
        // phase must not open it.
        Engine.Frame();
        Assert.False(shop.activeSelf);
        Click("Slot2");
        Assert.False(shop.activeSelf);
    }

    [Fact]
    public void TurretAimsDrawsItsCostInPartsFiresAndHurtsTheMonster()
    {
        Begin();
        Buy("Slot1", "Cannon");
        Weapon cannon = Find("Slot1").GetComponentInChildren<Weapon>();
        WaitFor(() => Spawned.Length == 1);
        Monster m = Spawned[0];
        Wait(0.5f);

        Vector3 toMonster = m.transform.position - cannon.TurretHead.position;
        // Height is dropped so only the horizontal aim counts. A dot product above 0.99 means the
        // two directions differ by at most about 8 degrees.
        toMonster.y = 0;
        Assert.True(Vector3.Dot(cannon.TurretHead.forward, toMonster.normalized) > 0.99f);
        // In the attack phase one BuildResources click must leave 1 allocated to the cannon and 0
        // with the player.
        Click("BuildResources");
        Assert.Equal(1, cannon.ResourcesAllocated);
        Assert.Equal(0, Game.SessionPlayerData.resources);
        Click("BuildResources");
        // After a second click the monster must take damage within 3 seconds. That first hit must
        // equal the cannon's Strength and appear as a damage text.
        WaitFor(() => m.Health < m.Cfg.MaxHealth, 3);

        Assert.Equal(m.Cfg.MaxHealth - cannon.Cfg.Strength, m.Health);
        Assert.Contains(Engine.Scene<UIDamageText>(), t => t.DamageText.text == "8");
        Click("BuildResources");
        Click("BuildResources");
        // m == null uses UnityEngine.Object's equality, which is true once the object is
        // destroyed, so this waits for the kill.
        WaitFor(() => m == null, 3);
        Assert.Equal(1, Game.MonstersKilledThisWave);
    }

    [Fact]
    public void BuildResourcesAddsOneAClickShownOnTheButtonAndTheDataView()
    {
        Begin();
        WaitForPhase(WavePhase.ATTACK);
        Engine.Frame();

        // With no weapon bought, two clicks must leave 2 resources with the player, and both texts
        // must show that count.
        Click("BuildResources");
        Click("BuildResources");

        Assert.Equal(2, Game.SessionPlayerData.resources);
        Assert.Equal("2", TextOf("ResourceCount"));
        Assert.Equal("2", TextOf("PlayerResources"));
    }

    [Fact]
    public void AMonsterAtTheEndHitsTheNexusAtItsAttackSpeedThenLeaves()
    {
        Game.GameCfg.MonsterSpeedMultiplier = 4;
        Begin();
        WaitFor(() => Spawned.Length == 1);
        Monster m = Spawned[0];
        NexusController nexus = Game.GetNexus();
        // Hit times are collected only once the monster is attacking the nexus.
        WaitFor(() => m.IsAttackingNexus);
        var hits = new List<float>();
        Vector3 struck = Vector3.zero;
        int health = nexus.Health;

        WaitFor(() =>
        {
            // Health is compared from frame to frame. Each drop adds one hit time, and the first
            // drop also records where the monster stood.
            if (nexus.Health < health && hits.Count == 0) struck = m.transform.position;
            if (nexus.Health < health) hits.Add(Time.time);
            health = nexus.Health;
            return m == null;
        }, 10);

        // The monster must strike three times and then leave. Its removal ends the wait without
        // counting as a kill.
        Assert.Equal(3, hits.Count);
        Assert.Equal(100 - 3 * m.Cfg.Strength, nexus.Health);
        // The gap between the first two hits must match the attack interval, allowing up to 0.04
        // seconds late for frame steps. At AttackSpeed 2, for example, that is 0.49 to 0.54
        // seconds.
        Assert.InRange(hits[1] - hits[0], 1 / m.Cfg.AttackSpeed - 0.01f, 1 / m.Cfg.AttackSpeed + 0.04f);
        Assert.Equal(0, Game.MonstersKilledThisWave);
        // The monster must strike from within NexusRadius of the nexus on both ground axes.
        Assert.InRange(struck.x - nexus.transform.position.x, -nexus.Cfg.NexusRadius, nexus.Cfg.NexusRadius);
        Assert.InRange(struck.z - nexus.transform.position.z, -nexus.Cfg.NexusRadius, nexus.Cfg.NexusRadius);
    }

    [Fact]
    public void LosingStopsMonstersFocusesTheNexusShowsTheLoseWindowAndRestartIsFresh()
    {
        GameManager first = Game;
        Begin();
        WaitFor(() => Spawned.Length == 1);
        Monster m = Spawned[0];
        GameObject lose = GameUIController.Inst.GameLoseWindow.gameObject;
        float slowest = 1;

        Game.GetNexus().Hit(Vector3.zero, 100);
        WaitFor(() =>
        {
            // Clamping between 0 and slowest keeps the smallest time scale seen so far. It must
            // have dipped to 0.5 and be back at 1 once the lose window shows.
            slowest = Mathf.Clamp(Time.timeScale, 0, slowest);
            return lose.activeSelf;
        }, 20);

        Assert.True(m.NavAgent.isStopped);
        Assert.Equal("Idle", m.GetComponentInChildren<Animator>().State);
        Assert.Equal("EndGameClip", MusicController.Inst.MusicAudioSource.clip.name);
        Assert.Equal(0.5f, slowest);
        Assert.Equal(1f, Time.timeScale);
        Vector3 cam = Camera.main.transform.position;
        Assert.InRange(cam.x, Scene0.NexusPosition.x - 0.3f, Scene0.NexusPosition.x + 0.3f);
        // The camera must end over the nexus in x and sit zoom units further along z, within 0.3.
        Assert.InRange(cam.z - CameraController.Inst.zoom, Scene0.NexusPosition.z - 0.3f, Scene0.NexusPosition.z + 0.3f);

        Click("Restart");
        // A further frame lets the reloaded scene run. After it, a new GameManager must show wave
        // 0, full nexus health and no monsters.
        Engine.Frame();

        Assert.NotSame(first, Game);
        Assert.True(GameUIController.Inst.TutorialWindow.activeSelf);
        Assert.Equal(0, Game.CurrentWave);
        Assert.Equal(100, Game.NexusHealth);
        Assert.Empty(Spawned);
    }

    [Fact]
    public void WinningAfterTheGoalWaveEndsTheGameOnce()
    {
        Game.GoalWave = 2;
        Begin();
        WaitFor(() => Spawned.Length == 1);
        Spawned[0].Hit(1000);
        WaitForPhase(WavePhase.POSTWAVE);
        // Wave 2's monster may take up to 40 seconds to appear after the first wave ends.
        WaitFor(() => Spawned.Length == 1, 40);
        Spawned[0].Hit(1000);

        // Forty more seconds run after the goal wave's monster dies. The log, captured by the base
        // class, must then hold one win line and only two build phase lines, and the wave must
        // stay 2.
        Wait(40);

        Assert.Single(Regex.Matches(Log.ToString(), "GAME WIN!"));
        Assert.Equal(2, Regex.Matches(Log.ToString(), "Build Phase").Count);
        Assert.Equal(2, Game.CurrentWave);
    }

    [Fact]
    public void CameraMovesInsideThePlayAreaZoomsInItsRangeOrbitsAndHoldsStillAfterAWave()
    {
        Begin();
        CameraController cam = CameraController.Inst;
        Transform t = cam.transform;

        Input.SetAxis("Horizontal", 1);
        Wait(5);
        Input.SetAxis("Horizontal", 0);
        // Five seconds of full right input must leave the camera at the play area's edge, with x
        // between -20 and -19.5.
        Assert.InRange(t.position.x, -20f, -19.5f);
        Input.SetAxis("Mouse ScrollWheel", 1);
        Wait(0.1f);
        // A tenth of a second of scrolling is enough to reach either end of the zoom range.
        Assert.Equal(cam.maxZoom, cam.zoom);
        Input.SetAxis("Mouse ScrollWheel", -1);
        Wait(0.1f);
        Input.SetAxis("Mouse ScrollWheel", 0);
        Assert.Equal(cam.minZoom, cam.zoom);

        // At minimum zoom the camera sits minZoom above and minZoom along z from the point it
        // looks at. The orbit must keep that height and that ground distance, since sin² + cos² =
        // 1.
        Vector3 lookAt = t.position - new Vector3(0, cam.minZoom, cam.minZoom);
        Player.Move(Find("Slot1"));
        // The right button is held over Slot1 for one frame, moved 100 pixels left, then released.
        Input.PressMouse(1);
        Engine.Frame();
        Player.Move(-100, 0);
        Engine.Frame();
        Input.ReleaseMouse(1);
        Engine.Frame();
        // 100 pixels at 0.3 a second over one frame turn the orbit by 0.5 radians.
        Near(lookAt + new Vector3(Mathf.Sin(0.5f), 1, Mathf.Cos(0.5f)) * cam.minZoom, t.position);

        WaitFor(() => Spawned.Length == 1);
        Spawned[0].Hit(1000);
        WaitForPhase(WavePhase.POSTWAVE);
        // After the wave, a second of movement and zoom input must leave the camera where it was.
        Vector3 still = t.position;
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Mouse ScrollWheel", 1);
        Wait(1);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Mouse ScrollWheel", 0);
        Assert.Equal(still, t.position);
    }

    [Fact]
    public void HudShowsThePhaseViewsTheMonsterGaugeAndTheTurretFloater()
    {
        GameUIController ui = GameUIController.Inst;
        Game.GameCfg.MonsterSpeedMultiplier = 4;
        Begin();
        Engine.Frame();
        // In the build phase only the build timer shows. In the attack phase the timer hides, and
        // the resource button, nexus view and wave view show.
        Assert.True(ui.BuildTimerView.gameObject.activeSelf);
        Assert.False(ui.BuildResButton.gameObject.activeSelf || ui.NexusInfoView.gameObject.activeSelf || ui.WaveInfoView.gameObject.activeSelf);

        Buy("Slot1", "Cannon");
        WaitFor(() => Spawned.Length == 1);
        Engine.Frame();
        Assert.False(ui.BuildTimerView.gameObject.activeSelf);
        Assert.True(ui.BuildResButton.gameObject.activeSelf && ui.NexusInfoView.gameObject.activeSelf && ui.WaveInfoView.gameObject.activeSelf);
        Assert.Equal("1", TextOf("MonstersRemaining"));

        // A 4-point hit must leave the gauge at 0.6 with tier text 1, and one resource click must
        // fill the turret's floater halfway.
        Spawned[0].Hit(4);
        Click("BuildResources");
        Wait(0.1f);
        UIMonsterHealthGauge gauge = Engine.Scene<UIMonsterHealthGauge>().Single();
        Assert.Equal(0.6f, gauge.GaugeValue.fillAmount, 3);
        Assert.Equal("1", gauge.TierText.text);
        UIResourceFloater floater = Engine.Scene<UIResourceFloater>().Single();
        Assert.True(floater.gameObject.activeSelf);
        Assert.Equal(0.5f, floater.GaugeValue.fillAmount, 3);
        // The floater must hide within 10 seconds, and by then the monster must be more than 6
        // units from the turret.
        WaitFor(() => !floater.gameObject.activeSelf, 10);
        Assert.True(Vector3.Distance(Spawned[0].transform.position, floater.OwnerWeapon.transform.position) > 6);
    }

    [Fact]
    public void MusicFollowsThePhasesAndTheAmbienceFollowsTheZoom()
    {
        MusicController music = MusicController.Inst;
        Begin();
        Assert.Equal("BuildClip", music.MusicAudioSource.clip.name);
        Assert.Equal(0.5f, music.AmbientAudioSource.volume);

        // Zoom 18 + 4 of 6 to 30 lies a third of the way from the top.
        Input.SetAxis("Mouse ScrollWheel", 0.4f);
        Engine.Frame();
        Input.SetAxis("Mouse ScrollWheel", 0);
        Engine.Frame();
        Assert.Equal(1 / 3f, music.AmbientAudioSource.volume, 3);
        Input.SetAxis("Mouse ScrollWheel", 0.4f);
        // Half a second more of scrolling must leave the ambience at 0.2.
        Wait(0.5f);
        Input.SetAxis("Mouse ScrollWheel", 0);
        Assert.Equal(0.2f, music.AmbientAudioSource.volume, 3);

        WaitFor(() => Spawned.Length == 1);
        Assert.Equal("AttackClip", music.MusicAudioSource.clip.name);
        Assert.False(music.WaveCompleteSource.isPlaying);
        Spawned[0].Hit(1000);
        WaitForPhase(WavePhase.POSTWAVE);
        // The wave-complete sound starts only after the wave ends, as the music goes back to the
        // build clip.
        Assert.True(music.WaveCompleteSource.isPlaying);
        Assert.Equal("BuildClip", music.MusicAudioSource.clip.name);
    }

    [Fact]
    public void HoverShowsOnAnEmptySlotInBuildModeOnly()
    {
        Begin();
        GameObject hover = Find("Slot3").transform.GetChild(1).gameObject;

        Player.Move(Find("Slot3"));
        Wait(0.1f);
        Assert.True(hover.activeSelf);
        // Moving the pointer away to (5, 5) must hide the hover again.
        Input.SetMousePosition(new Vector2(5, 5));
        Wait(0.1f);
        Assert.False(hover.activeSelf);

        WaitForPhase(WavePhase.ATTACK);
        // In the attack phase the pointer on the same empty slot must not show it.
        Player.Move(Find("Slot3"));
        Wait(0.1f);
        Assert.False(hover.activeSelf);
    }

    [Fact]
    public void ShopWindowFollowsATitleBarDragAndGoesBackWhenSetTo()
    {
        Begin();
        Click("Slot1");
        Transform window = GameUIController.Inst.WeaponSelectWindow.transform;
        Vector3 start = window.position;

        Player.Move(Find("TitleBar"));
        Input.PressMouse(0);
        Engine.Frame();
        Player.Move(50, 30);
        Engine.Frame();
        // While dragged, the window must move by the pointer's 50, 30 and stay there after
        // release.
        Near(start + new Vector3(50, 30, 0), window.position);
        Input.ReleaseMouse(0);
        Engine.Frame();
        Near(start + new Vector3(50, 30, 0), window.position);

        Find("TitleBar").GetComponent<DraggableWindow>().shouldReturn = true;
        // The pointer moved with the window, so it still rests on the title bar for the second
        // press.
        Input.PressMouse(0);
        Engine.Frame();
        Player.Move(-80, 10);
        Engine.Frame();
        Input.ReleaseMouse(0);
        Engine.Frame();
        // With shouldReturn set, the window must be back where this drag began, at start plus 50,
        // 30, not at its first place.
        Near(start + new Vector3(50, 30, 0), window.position);
    }
}
