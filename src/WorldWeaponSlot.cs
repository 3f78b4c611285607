using UnityEngine;

/// <summary>
/// Represents a potential spawn location for a weapon on the map
/// </summary>
public class WorldWeaponSlot : MonoBehaviour
{
    /// <summary>
    /// If true new weapons cannot be constructed here.
    /// </summary>
    public bool IsOccupied { get; private set; }

    private GameObject ActiveGraphicRoot;
    private GameObject HoverGraphicRoot;

    private void Start()
    {
        // Depends on child order: child 0 is the active graphic and child 1 is the hover graphic.
        ActiveGraphicRoot = transform.GetChild(0).gameObject;
        HoverGraphicRoot = transform.GetChild(1).gameObject;
        HideActiveGraphic();
        UnHighlight();

        // Set tag and layer so to make detection easier with RayCast
        tag = "WeaponSlot";
        // Puts the slot on the layer that the cursor raycast looks for.
        gameObject.layer = PlayerCursorController.CURSOR_TARGET_LAYER;
    }

    public void SpawnWeapon(string weaponName)
    {
        WeaponCfg cfg = WeaponCfgDb.Inst.GetWeaponCfgById(weaponName);
        Weapon w = WeaponCfgDb.Inst.GetWeaponById(weaponName);
        if (w == null) { return; }
        SpawnWeapon(w, cfg);
        HideActiveGraphic();
    }

    public void SpawnWeapon(Weapon newWeapon, WeaponCfg cfg)
    {
        // Parents the weapon at the slot's origin with no rotation.
        newWeapon.transform.SetParent(transform);
        newWeapon.transform.localPosition = Vector3.zero;
        newWeapon.transform.localEulerAngles = Vector3.zero;

        newWeapon.OnWeaponSpawned(cfg);

        // Marking the slot occupied blocks later purchases and build highlights here.
        IsOccupied = true;
    }

    public void ShowActiveGraphic()
    {
        if (ActiveGraphicRoot == null) { return; }
        ActiveGraphicRoot.SetActive(true);
    }


    public void HideActiveGraphic()
    {
        ActiveGraphicRoot.SetActive(false);
    }

    public void Highlight()
    {
        // Weren't actually supposed to be able to hover here...
        if (ActiveGraphicRoot.activeInHierarchy == false)
        {
            return;
        }

        HoverGraphicRoot.SetActive(true);
    }

    public void UnHighlight()
    {
        HoverGraphicRoot.SetActive(false);
    }

    private void ColorParticles(Color col)
    {
        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>(true);
        if (particleSystems == null || particleSystems.Length == 0)
        {
            return;
        }

        for (int i = 0; i < particleSystems.Length; i++)
        {
            ParticleSystem.MainModule main = particleSystems[i].main;
            main.startColor = col;
        }
    }
}
