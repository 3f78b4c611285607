/*
 * A singleton hub for the game's HUD. Each frame it shows or hides views from GameManager's wave
 * phase, it opens and closes windows, and it spawns world-anchored UI elements under its own
 * transform. Awake stores the instance in Inst, so other scripts reach it only after this
 * component has awoken. The weapon window gets the caller's purchase and close callbacks, plus an
 * extra close step that hides the window again. Damage texts, resource floaters and health gauges
 * are instantiated from prefabs and then handle their own positioning.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public delegate void MonsterEventDelegate(Monster monster);

public class GameUIController : MonoBehaviour
{
    public static GameUIController Inst;

    /// <summary>
    /// True only while the weapon select window is active in the hierarchy, and false before any
    /// instance has awoken.
    /// </summary>
    public static bool IsWindowOpen {
        get {
            if (Inst == null) return false;

            return Inst.WeaponSelectWindow.gameObject.activeInHierarchy;
        }
    }

    [Header("Prefabs")]
    public UIDamageText DamageTextPrefab;
    public UIResourceFloater ResourceFloaterPrefab;
    public UIMonsterHealthGauge MonsterHealthGaugePrefab;

    [Header("Windows / Viewers")]
    public UIWeaponSelectController WeaponSelectWindow;
    public UIBuildResourcesButton BuildResButton;
    public UINexusInfoView NexusInfoView;
    public UIWaveInfoView WaveInfoView;
    public UIBuildTimerView BuildTimerView;
    public UIPostWaveController PostWaveWindow;
    public UIGameLoseWindow GameLoseWindow;
    public GameObject TutorialWindow;

    [Header("General UI Variables")]
    public float ResourceFloaterHeight = 0.8f;
    public float MonsterHealthBarHeight = 0.8f;

    private void Awake() {
        Inst = this;
    }
	
	// Update is called once per frame
	void Update () {
        // At most one flag is true; in NONE and POSTWAVE both are false, so all four views are
        // hidden.
        bool isAttackPhase = GameManager.Inst.CurrentWavePhase == WavePhase.ATTACK;
        bool isBuildPhase = GameManager.Inst.CurrentWavePhase == WavePhase.BUILD;

        BuildResButton.gameObject.SetActive(isAttackPhase);
        NexusInfoView.gameObject.SetActive(isAttackPhase);
        WaveInfoView.gameObject.SetActive(isAttackPhase);
        BuildTimerView.gameObject.SetActive(isBuildPhase);
    }

    public void OpenWeaponSelectWindow(Action<WeaponCfg> onPurchase, System.Action onClose) {
        WeaponSelectWindow.gameObject.SetActive(true);
        // Delegates are immutable, so this builds a new local delegate and leaves the caller's
        // unchanged; the window gets the caller's handler followed by the hide step.
        onClose += () => {
            CloseWeaponSelectWindow();
        };
        WeaponSelectWindow.Open(onPurchase, onClose);
    }

    public void ShowPostWave() {
        PostWaveWindow.gameObject.SetActive(true);
    }

    public void HidePostWave() {
        PostWaveWindow.gameObject.SetActive(false);
    }

    public void CloseWeaponSelectWindow() {
        WeaponSelectWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Close runs the stored close callback and then hides the window, even if the window was
    /// already hidden.
    /// </summary>
    public void CloseAllWindows() { 
        WeaponSelectWindow.Close();
    }

    public void ShowTutorialWindow() {
        TutorialWindow.gameObject.SetActive(true);
    }

    public void HideTutorialWindow() {
        TutorialWindow.gameObject.SetActive(false);
    }

    public void ShowGameLose() {
        // Closing first means the weapon window's close callback runs before the lose window
        // appears.
        CloseAllWindows();
        GameLoseWindow.gameObject.SetActive(true);
    }

    public void ThrowDamageText(Vector3 worldPos, int dmgAmount) {
        var cam = Camera.main;
        // Skips when no prefab is assigned or no camera is tagged main, because the text is placed
        // by projecting worldPos through a camera.
        if (DamageTextPrefab == null || cam == null) return;
        var dmgText = Instantiate(DamageTextPrefab);
        dmgText.DamageText.text = dmgAmount.ToString();
        // Init parents the text under this transform and keeps it over worldPos until it destroys
        // itself.
        dmgText.Init(transform, worldPos, cam);
    }

    public UIResourceFloater CreateResourceFloater(Weapon owner) {
        var floater = Instantiate(ResourceFloaterPrefab);
        // As first sibling the floater is drawn before, and so behind, later siblings such as the
        // windows.
        floater.transform.SetParent(transform, false);
        floater.transform.SetAsFirstSibling();
        // The floater idles while OwnerWeapon is null, so assigning it here starts the tracking.
        floater.OwnerWeapon = owner;
        return floater;
    }

    /// <summary>
    /// The caller must then call SetOwner, which starts the gauge's tracking coroutine.
    /// </summary>
    public UIMonsterHealthGauge CreateMonsterHealthGauge() {
        var gauge = Instantiate(MonsterHealthGaugePrefab);
        gauge.transform.SetParent(transform, false);
        gauge.transform.SetAsFirstSibling();
        return gauge;
    } 
}
