using UnityEngine;

public class WeaponCfgDb : ScriptableObject
{
	private static WeaponCfgDb inst;
	public static WeaponCfgDb Inst{
		// Loaded lazily from Resources the first time it is used, then cached.
		get{ if(inst == null){ inst = Resources.Load<WeaponCfgDb>("Configs/WeaponCfgDb"); } return inst; }
	}

	/// <summary>
	/// All weapon configs loaded in
	/// </summary>
	public WeaponCfg[] WeaponCfgs;

	/// <summary>
	/// get weapon cfg by weapon id
	/// </summary>
	/// <param name="weaponId"></param>
	/// <returns></returns>
	public WeaponCfg GetWeaponCfgById(string weaponId)
	{
		WeaponCfg cfg = null;

		for(int i = 0; i < WeaponCfgs.Length; i++)
		{
			if(WeaponCfgs[i].name == weaponId)
			{
				cfg = WeaponCfgs[i];
				break;
			}
		}

		return cfg;
	}

	/// <summary>
	/// Returns a new instance not yet placed in a slot, or null.
	/// </summary>
	public Weapon GetWeaponById(string weaponId)
	{
		WeaponCfg cfg = GetWeaponCfgById(weaponId);
		if (cfg == null || cfg.WeaponPrefab == null)
		{
			return null;
		}

		return Instantiate(cfg.WeaponPrefab);
	}
}
