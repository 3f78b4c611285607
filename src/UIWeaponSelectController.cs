/*
 * The weapon shop window. On its first Open it builds one button per weapon config, sorted by gem
 * cost, and later opens reuse those buttons. Selecting a button shows that config's details.
 * Purchase deducts the gem cost, passes the config to the purchase callback and closes the window.
 * The close callback given to Open runs on every Close, including the automatic close when the
 * attack phase begins.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponSelectController : MonoBehaviour
{
    public UIWeaponButton WeaponButtonPrefab;
    public ScrollRect ScrollView;
    public Button PurchaseBtn;

    [Header("Weapon Info")]
    public Image WeaponIcon;
    public Text WeaponNameText;
    public Text WeaponDescrText;
    public Text WeaponGemCostText;
    public Text WeaponResCostText;

    private WeaponCfg SelectedWeapon;
    private WeaponCfg[] cfgs;
    private UIWeaponButton[] weaponBtns;

    private Action<WeaponCfg> OnPurchase;
    private Action OnClose;
    /// <summary>
    /// Set once the buttons exist, so later opens skip rebuilding and keep the same sorted order.
    /// </summary>
    private bool HasRefreshedWeapons = false;
    
    private void Update()
    {
        PurchaseBtn.gameObject.SetActive(SelectedWeapon != null);

        // Close hides this object, so Update stops running after the first ATTACK frame.
        if(GameManager.Inst.CurrentWavePhase == WavePhase.ATTACK) {
            Close();
        }

        if(SelectedWeapon != null) {
            // Buying needs enough gold and an enabled weapon; disabled weapons can still be
            // selected and viewed.
            PurchaseBtn.interactable = GameManager.Inst.SessionPlayerData.gold >= SelectedWeapon.GemCost && SelectedWeapon.IsEnabled;
        }
    }

    private void RefreshWeapons() {

        if(WeaponButtonPrefab == null) {
            return;
        }
        
        cfgs = WeaponCfgDb.Inst.WeaponCfgs;

        // OrderBy is a stable sort, so weapons with equal gem costs keep their database order.
        cfgs = cfgs.OrderBy(x => x.GemCost).ToArray();

        weaponBtns = new UIWeaponButton[cfgs.Length];
        for (int i = 0; i < cfgs.Length; ++i)
        {
            var newBtn = Instantiate(WeaponButtonPrefab);
            newBtn.transform.SetParent(ScrollView.content, false);
            
            // Set attributes
            newBtn.BtnImg.sprite = cfgs[i].WeaponIcon;
            newBtn.BtnText.text = cfgs[i].VisibleName;
            // The index points into the sorted cfgs array, which OnWeaponSelected reads.
            newBtn.weaponIdx = i;
            
            // Bind to callback
            newBtn.GetButton().onClick.AddListener(() => OnWeaponSelected(newBtn));

            weaponBtns[i] = newBtn;
        }

        // The list content is 95 units tall per button; for example, 6 weapons give a height of
        // 570.
        ScrollView.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,  95f * cfgs.Length);
        ScrollView.Rebuild(CanvasUpdate.Layout);

        HasRefreshedWeapons = true;
    }

    private void UpdateWeaponInfos() {
        WeaponIcon.sprite = SelectedWeapon.WeaponIcon;
        WeaponNameText.text = SelectedWeapon.VisibleName;

        if(!SelectedWeapon.IsEnabled) {
            WeaponNameText.text += " (Not Available)";
        }

        WeaponDescrText.text = SelectedWeapon.Description;
        WeaponGemCostText.text = SelectedWeapon.GemCost.ToString();
        WeaponResCostText.text = SelectedWeapon.ResourceCost.ToString();
    }

    public void Open(Action<WeaponCfg> onPurchase, Action onClose) {
        OnPurchase = onPurchase;
        OnClose = onClose;

        if(!HasRefreshedWeapons) {
            RefreshWeapons();
        }

        ScrollView.verticalNormalizedPosition = 1.0f;
        // Preselects the cheapest weapon on every open, which needs at least one config and an
        // assigned prefab so that weaponBtns[0] exists.
        OnWeaponSelected(weaponBtns[0]);
    }

    public void Close() {
        OnClose?.Invoke();
        GameUIController.Inst.CloseWeaponSelectWindow();
    }

    public void OnScrollChanged() {
    }

    public void OnWeaponSelected(UIWeaponButton btn) {
        Debug.Log("Selected weapon idx: " + btn.weaponIdx);
        // Copies the config reference from the sorted array, so the detail view and Purchase both
        // use this choice.
        SelectedWeapon = cfgs[btn.weaponIdx];
        UpdateWeaponInfos();
    }
    
    public void Purchase() {
        if (SelectedWeapon == null) return;
        // Purchase does not check gold itself; only Update's interactable flag stops the button
        // from being clicked without enough gold. The gold is removed before the callback runs.
        GameManager.Inst.RemovePlayerGold(SelectedWeapon.GemCost);
        OnPurchase(SelectedWeapon);
        Close();
    }
}
