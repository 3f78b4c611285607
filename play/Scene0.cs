/*
 * Builds in code the prefabs and scene 0 that the scripts expect, and registers both with Engine.
 * Register builds the prefabs under Engine.PrefabMode, so they stay outside the scene, and stores
 * BuildScene as the builder for scene 0. Load then loads that scene and runs one frame, which
 * sends Start. BuildScene creates the manager, map path, nexus, weapon slots, camera, music and
 * event system, then BuildCanvas wires the UI. The UI loads the registered UI prefabs by path
 * through Resources, so BuildPrefabs must run first.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BeautifyEffect;

/// <summary>
/// Does the host's part that the engine's scene and prefab files would: builds the prefabs and
/// scene 0 in code, with the fields each script reads, and registers them with the engine.
/// </summary>
public static class Scene0
{
    /// <summary>
    /// Each name is used twice: as the type name looked up in Weapon's assembly (with no namespace)
    /// and as the resource path "Prefabs/" plus the name.
    /// </summary>
    public static readonly string[] WeaponClasses =
    {
        "Weapon_Acid", "Weapon_Cannon", "Weapon_Crossbow", "Weapon_Crystal", "Weapon_Fire", "Weapon_Gauss", "Weapon_Laser",
        "Weapon_MachineGun", "Weapon_Mortar", "Weapon_Plasma", "Weapon_Radar", "Weapon_Rocket", "Weapon_Tesla",
    };

    /// <summary>
    /// Node 0 becomes the start node and the last the end node. Consecutive nodes differ on one
    /// axis only, so the path runs in straight legs from (-12,0,8) to (8,0,-12).
    /// </summary>
    public static readonly Vector3[] PathNodes =
    {
        new Vector3(-12, 0, 8), new Vector3(-2, 0, 8), new Vector3(-2, 0, -2), new Vector3(8, 0, -2), new Vector3(8, 0, -12),
    };

    /// <summary>
    /// The slots are named from 1: index 0 becomes Slot1, index 5 Slot6.
    /// </summary>
    public static readonly Vector3[] SlotPositions =
    {
        new Vector3(-7, 0, 5.5f), new Vector3(0.5f, 0, 3), new Vector3(3, 0, 0.5f), new Vector3(10.5f, 0, -6), new Vector3(5.5f, 0, -9), new Vector3(-4.5f, 0, 0),
    };

    /// <summary>
    /// Five units past the path's end node (8,0,-12) along -z.
    /// </summary>
    public static readonly Vector3 NexusPosition = new Vector3(8, 0, -17);

    /// <summary>
    /// Static, so it lasts for the whole process: later Register calls reuse the first prefabs.
    /// </summary>
    static bool registered;

    /// <summary>Registers the prefabs and scene 0 once; the tests and the start both call it.</summary>
    public static void Register()
    {
        if (registered) return;
        registered = true;
        // New objects become prefabs, outside the scene and sent no messages. The finally resets
        // the mode even if a build throws, so later objects are scene objects again.
        Engine.PrefabMode = true;
        try { BuildPrefabs(); }
        finally { Engine.PrefabMode = false; }
        // Only stores the builder. Every LoadScene(0) runs it again and builds fresh scene
        // objects.
        Engine.RegisterScene(0, BuildScene);
    }

    /// <summary>Loads scene 0 and runs its first frame, as the player does at start.</summary>
    public static void Load()
    {
        Register();
        Engine.LoadScene(0);
        // LoadScene sends Awake and OnEnable; this frame sends Start, so every script is started
        // before the first command.
        Engine.Frame();
    }

    /// <summary>
    /// SetParent keeps local values (false), so localPosition is relative to the parent; with a
    /// null parent it is the world position.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// The RectTransform is what Player.Move uses to treat an object as UI, taking its position as
    /// screen pixels.
    /// </summary>
    static GameObject Ui(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Text Label(string name, Transform parent, float x = 0, float y = 0, string text = "")
    {
        Text t = Ui(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Fill(string name, Transform parent, float x = 0, float y = 0)
    {
        return Ui(name, parent, x, y).AddComponent<Image>();
    }

    /// <summary>
    /// The label carries the button's own name as text. Find matches object names first, so a
    /// lookup of that name finds the button before its label.
    /// </summary>
    static Button Btn(string name, Transform parent, float x, float y, UnityAction onClick)
    {
        Button b = Ui(name, parent, x, y).AddComponent<Button>();
        Label(name + "Text", b.transform, 0, 0, name);
        // A null action leaves wiring to the caller, as BuildCanvas does for the BuildResources
        // button once its component exists.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static void BuildPrefabs()
    {
        var spider = new GameObject("Spider") { layer = 10 };
        Monster monster = spider.AddComponent<Monster_Spider>();
        SphereCollider body = spider.AddComponent<SphereCollider>();
        body.center = new Vector3(0, 0.5f, 0);
        body.radius = 0.5f;
        // Body sits at the same height (0.5) as the collider's centre, and it is the monster's
        // AbsolutePositionTransform.
        GameObject bodyGO = Obj("Body", spider.transform, new Vector3(0, 0.5f, 0));
        bodyGO.AddComponent<Animator>();
        monster.AbsolutePositionTransform = bodyGO.transform;
        monster.AttackAnimations = new[] { "Attack1", "Attack2" };
        monster.MoveTriggerName = "Moving";
        monster.IdleAnimation = "Idle";
        Engine.RegisterResource("Prefabs/Spider", spider);

        // One clip object is shared by every weapon prefab.
        var fireClip = new AudioClip { name = "FireClip" };
        foreach (string cls in WeaponClasses)
        {
            var go = new GameObject(cls) { layer = 11 };
            // Adds the component by the runtime type named cls, then configures it through its
            // Weapon base.
            var weapon = (Weapon)go.AddComponent(typeof(Weapon).Assembly.GetType(cls));
            weapon.UseDefaultFire = true;
            SphereCollider range = go.AddComponent<SphereCollider>();
            range.isTrigger = true;
            // A trigger sphere of radius 6 around the weapon.
            range.radius = 6f;
            weapon.TurretHead = Obj("TurretHead", go.transform, new Vector3(0, 0.5f, 0)).transform;
            weapon.ProjectileSpawnDist = 0.6f;
            // The spawn point sits 0.6 ahead of the turret head, the same distance as
            // ProjectileSpawnDist.
            weapon.ProjectileSpawn = Obj("ProjectileSpawn", weapon.TurretHead, new Vector3(0, 0, 0.6f)).transform;
            weapon.FireSFX = Obj("FireSFX", go.transform, Vector3.zero).AddComponent<AudioSource>();
            weapon.FireSFX.clip = fireClip;
            // Clone gives each copy its own copy of this event.
            weapon.OnFire = new UnityEvent();
            Engine.RegisterResource("Prefabs/" + cls, go);
        }

        var shot = new GameObject("Projectile");
        Projectile projectile = shot.AddComponent<Projectile>();
        SphereCollider tip = shot.AddComponent<SphereCollider>();
        tip.isTrigger = true;
        tip.radius = 0.1f;
        shot.AddComponent<Rigidbody>();
        projectile.ProjectileGraphic = Obj("ProjectileGraphic", shot.transform, Vector3.zero);
        projectile.DetonateObject = Obj("DetonateObject", shot.transform, Vector3.zero);
        // Inactive in the prefab, so every copy starts with it inactive.
        projectile.DetonateObject.SetActive(false);
        Engine.RegisterResource("Prefabs/Projectile", shot);

        // UI prefabs are root objects with no parent. The RectTransform casts below hold because
        // Ui adds one.
        GameObject damage = Ui("UIDamageText", null);
        UIDamageText damageText = damage.AddComponent<UIDamageText>();
        damage.AddComponent<Animation>();
        damageText.RectTransform = (RectTransform)damage.transform;
        damageText.DamageText = Label("DamageText", damage.transform);
        Engine.RegisterResource("Prefabs/UIDamageText", damage);

        GameObject floaterGO = Ui("UIResourceFloater", null);
        UIResourceFloater floater = floaterGO.AddComponent<UIResourceFloater>();
        floater.RectTransformComponent = (RectTransform)floaterGO.transform;
        floater.GaugeValue = Fill("ResourceGauge", floaterGO.transform);
        Engine.RegisterResource("Prefabs/UIResourceFloater", floaterGO);

        GameObject gaugeGO = Ui("UIMonsterHealthGauge", null);
        UIMonsterHealthGauge gauge = gaugeGO.AddComponent<UIMonsterHealthGauge>();
        gauge.RectTransformComponent = (RectTransform)gaugeGO.transform;
        gauge.GaugeValue = Fill("HealthGauge", gaugeGO.transform);
        gauge.TierText = Label("TierText", gaugeGO.transform, -20);
        Engine.RegisterResource("Prefabs/UIMonsterHealthGauge", gaugeGO);

        GameObject buttonGO = Ui("UIWeaponButton", null);
        buttonGO.AddComponent<Button>();
        UIWeaponButton weaponButton = buttonGO.AddComponent<UIWeaponButton>();
        weaponButton.BtnImg = Fill("BtnImg", buttonGO.transform, -60);
        weaponButton.BtnText = Label("BtnText", buttonGO.transform, 20);
        Engine.RegisterResource("Prefabs/UIWeaponButton", buttonGO);
    }

    /// <summary>
    /// Runs inside LoadScene while scripts are held from waking, so every field set here is in
    /// place before any Awake or OnEnable.
    /// </summary>
    static void BuildScene()
    {
        var managerGO = new GameObject("GameManager");
        GameManager manager = managerGO.AddComponent<GameManager>();
        manager.GameCfg = ScriptableObject.CreateInstance<GameplayCfg>();
        // One tier for each spider in the data (0 to 3), so every wave's rank window can reach one.
        manager.GameCfg.TotalTiers = 4;
        // With IsEndlessMode false, the game is set to end at wave 15.
        manager.GoalWave = 15;
        manager.IsEndlessMode = false;
        managerGO.AddComponent<PlayerCursorController>();

        var mapGO = new GameObject("GridMap");
        GridMap map = mapGO.AddComponent<GridMap>();
        // Corners of the rectangle x -20 to 20, z -24 to 16, which holds every path node and the
        // nexus (z -17).
        map.PlayArea = new[] { new Vector3(-20, 0, -24), new Vector3(20, 0, -24), new Vector3(20, 0, 16), new Vector3(-20, 0, 16) };
        GameObject path = Obj("Path", mapGO.transform, Vector3.zero);
        for (int i = 0; i < PathNodes.Length; i++)
        {
            GridMapNode node = Obj("Node" + i, path.transform, PathNodes[i]).AddComponent<GridMapNode>();
            node.IsStartNode = i == 0;
            node.IsEndNode = i == PathNodes.Length - 1;
        }

        GameObject nexusGO = Obj("Nexus", null, NexusPosition);
        nexusGO.tag = "Nexus";
        NexusController nexus = nexusGO.AddComponent<NexusController>();
        nexus.Cfg = ScriptableObject.CreateInstance<NexusCfg>();

        var weaponsGO = new GameObject("WeaponsManager") { tag = "WeaponsManager" };
        WeaponsManager weapons = weaponsGO.AddComponent<WeaponsManager>();
        // Slots become Slot1 to Slot6 under WeaponsManager, each with a 0.4 collider. BuildGraphic
        // and HoverGraphic must stay children 0 and 1 in that order, because Player.Show reads
        // exactly those two.
        weapons.worldSlots = SlotPositions.Select((p, i) =>
        {
            GameObject slot = Obj("Slot" + (i + 1), weaponsGO.transform, p);
            slot.AddComponent<SphereCollider>().radius = 0.4f;
            Obj("BuildGraphic", slot.transform, Vector3.zero);
            Obj("HoverGraphic", slot.transform, Vector3.zero);
            return slot.AddComponent<WorldWeaponSlot>();
        }).ToArray();

        // Camera.main finds the camera by this tag. Without it, Player.Move on a world object and
        // Player.Show have no camera.
        var cameraGO = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraGO.AddComponent<Camera>();
        CameraController cam = cameraGO.AddComponent<CameraController>();
        cam.moveSpeed = 10;
        cam.rotationRelativeSens = 0.3f;
        cam.yAngle = 1;
        cam.minZoom = 6;
        cam.maxZoom = 30;
        cam.zoomDeltaPower = 10;
        cameraGO.AddComponent<Beautify>();

        var musicGO = new GameObject("MusicController");
        MusicController music = musicGO.AddComponent<MusicController>();
        music.AmbientAudioSource = Obj("AmbientAudioSource", musicGO.transform, Vector3.zero).AddComponent<AudioSource>();
        music.MusicAudioSource = Obj("MusicAudioSource", musicGO.transform, Vector3.zero).AddComponent<AudioSource>();
        music.WaveCompleteSource = Obj("WaveCompleteSource", musicGO.transform, Vector3.zero).AddComponent<AudioSource>();
        music.TutorialClip = new AudioClip { name = "TutorialClip" };
        music.BuildClip = new AudioClip { name = "BuildClip" };
        music.AttackClip = new AudioClip { name = "AttackClip" };
        music.WaveCompleteClip = new AudioClip { name = "WaveCompleteClip" };
        music.EndGameClip = new AudioClip { name = "EndGameClip" };
        music.AmbientClip = new AudioClip { name = "AmbientClip" };
        // Only this source gets a clip up front; the other two are left without one here.
        music.WaveCompleteSource.clip = music.WaveCompleteClip;

        new GameObject("EventSystem").AddComponent<EventSystem>();
        BuildCanvas(manager);
    }

    /// <summary>A screen-space canvas: its children's positions are screen pixels.</summary>
    static void BuildCanvas(GameManager manager)
    {
        // Centred on the screen: at 1280x720 that is (640,360). Children below are offsets in
        // pixels from it, so Purchase at (100,-200) lands at (740,160).
        GameObject canvas = Ui("Canvas", null, Screen.width / 2f, Screen.height / 2f);
        GameUIController ui = canvas.AddComponent<GameUIController>();
        // These resolve to components of the prefabs registered by BuildPrefabs; before Register
        // they would be null.
        ui.DamageTextPrefab = Resources.Load<UIDamageText>("Prefabs/UIDamageText");
        ui.ResourceFloaterPrefab = Resources.Load<UIResourceFloater>("Prefabs/UIResourceFloater");
        ui.MonsterHealthGaugePrefab = Resources.Load<UIMonsterHealthGauge>("Prefabs/UIMonsterHealthGauge");

        GameObject shopGO = Ui("WeaponSelectWindow", canvas.transform);
        UIWeaponSelectController shop = shopGO.AddComponent<UIWeaponSelectController>();
        shop.WeaponButtonPrefab = Resources.Load<UIWeaponButton>("Prefabs/UIWeaponButton");
        // The title bar sits 250 pixels above the window's centre and drags the whole window.
        DraggableWindow drag = Ui("TitleBar", shopGO.transform, 0, 250).AddComponent<DraggableWindow>();
        drag.target = shopGO.transform;
        Label("Title", drag.transform, 0, 0, "Weapons");
        shop.ScrollView = Ui("ScrollView", shopGO.transform, -150, 0).AddComponent<ScrollRect>();
        shop.ScrollView.content = (RectTransform)Ui("Content", shop.ScrollView.transform).transform;
        shop.WeaponIcon = Fill("WeaponIcon", shopGO.transform, 150, 180);
        shop.WeaponNameText = Label("WeaponName", shopGO.transform, 150, 120);
        shop.WeaponDescrText = Label("WeaponDescr", shopGO.transform, 150, 60);
        shop.WeaponGemCostText = Label("WeaponGemCost", shopGO.transform, 150, 0);
        shop.WeaponResCostText = Label("WeaponResCost", shopGO.transform, 150, -60);
        shop.PurchaseBtn = Btn("Purchase", shopGO.transform, 100, -200, shop.Purchase);
        Btn("Close", shopGO.transform, 200, -200, shop.Close);
        // Deactivated while scripts are held, so LoadScene wakes its behaviours only once the
        // window is first activated. The same holds for the other windows set inactive below.
        shopGO.SetActive(false);
        ui.WeaponSelectWindow = shop;

        // Built with no listener, because the action belongs to the UIBuildResourcesButton added
        // on the next lines; it is added at 403.
        Button build = Btn("BuildResources", canvas.transform, 540, -300, null);
        ui.BuildResButton = build.gameObject.AddComponent<UIBuildResourcesButton>();
        ui.BuildResButton.ClickButton = build;
        ui.BuildResButton.ResourceCountText = Label("ResourceCount", build.transform, 0, 30);
        // Range(1, 4) yields 1 to 4, giving TierVFX1 to TierVFX4, all at the button's centre.
        ui.BuildResButton.TierVFX = Enumerable.Range(1, 4).Select(i => Ui("TierVFX" + i, build.transform).AddComponent<ParticleSystem>()).ToArray();
        build.onClick.AddListener(ui.BuildResButton.BuildResources);

        ui.NexusInfoView = Ui("NexusInfoView", canvas.transform, -500, 320).AddComponent<UINexusInfoView>();
        ui.NexusInfoView.OtherBar = Fill("OtherBar", ui.NexusInfoView.transform, 0, -20);
        ui.NexusInfoView.NexusHealthBar = Fill("NexusHealthBar", ui.NexusInfoView.transform);

        // Shares the point (0,320) with BuildTimerView below.
        ui.WaveInfoView = Ui("WaveInfoView", canvas.transform, 0, 320).AddComponent<UIWaveInfoView>();
        ui.WaveInfoView.WaveCountText = Label("WaveCount", ui.WaveInfoView.transform);
        ui.WaveInfoView.MonstersRemainingText = Label("MonstersRemaining", ui.WaveInfoView.transform, 0, -20);

        ui.BuildTimerView = Ui("BuildTimerView", canvas.transform, 0, 320).AddComponent<UIBuildTimerView>();
        ui.BuildTimerView.BuildTimeText = Label("BuildTime", ui.BuildTimerView.transform);

        GameObject postGO = Ui("PostWaveWindow", canvas.transform);
        ui.PostWaveWindow = postGO.AddComponent<UIPostWaveController>();
        ui.PostWaveWindow.AnimComponent = postGO.AddComponent<Animation>();
        ui.PostWaveWindow.WaveNumberText = Label("WaveNumber", postGO.transform, 0, 90);
        ui.PostWaveWindow.MonstersDestroyedText = Label("MonstersDestroyed", postGO.transform, 0, 30);
        ui.PostWaveWindow.GoldRecivedText = Label("GoldRecieved", postGO.transform, 0, -30);
        ui.PostWaveWindow.TimeRemainingText = Label("TimeRemaining", postGO.transform, 0, -90);
        postGO.SetActive(false);

        GameObject loseGO = Ui("GameLoseWindow", canvas.transform);
        ui.GameLoseWindow = loseGO.AddComponent<UIGameLoseWindow>();
        ui.GameLoseWindow.AnimComponent = loseGO.AddComponent<Animation>();
        Label("GameOver", loseGO.transform, 0, 60, "The nexus has fallen");
        // Restart and Quit sit 80 pixels left and right of the window's centre, on the same line.
        Btn("Restart", loseGO.transform, -80, -60, ui.GameLoseWindow.RestartGame);
        Btn("Quit", loseGO.transform, 80, -60, ui.GameLoseWindow.QuitGame);
        loseGO.SetActive(false);

        ui.TutorialWindow = Ui("TutorialWindow", canvas.transform);
        Label("TutorialText", ui.TutorialWindow.transform, 0, 60, "Build turrets on the slots between waves, and click for resources to fire them.");
        // The tutorial's Continue button calls into the GameManager built in BuildScene, passed in
        // for this.
        Btn("Continue", ui.TutorialWindow.transform, 0, -60, manager.ContinueTutorial);
        ui.TutorialWindow.SetActive(false);

        // Sits top right, mirroring NexusInfoView at (-500,320).
        UIPlayerDataView data = Ui("PlayerDataView", canvas.transform, 500, 320).AddComponent<UIPlayerDataView>();
        data.PlayerGemsText = Label("PlayerGems", data.transform);
        data.PlayerResourcesText = Label("PlayerResources", data.transform, 0, -20);
    }
}
