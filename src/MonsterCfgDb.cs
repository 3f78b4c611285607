/*
 * Asset listing every MonsterCfg. The static Inst loads it lazily from Resources, and it offers
 * lookups by asset name and by tier.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterCfgDb : ScriptableObject
{
    public static MonsterCfgDb Inst
    {
        get
        {
            if (inst == null)
            {
                // Loaded on first access from the Resources path; it stays null if no asset is
                // there, and the load is tried again on the next access.
                inst = Resources.Load<MonsterCfgDb>("Configs/MonsterCfgDb");
            }

            return inst;
        }
    }

    private static MonsterCfgDb inst;

    public MonsterCfg[] Cfgs;

    public MonsterCfg GetMonsterCfgById(string monsterId)
    {
        for (int i = 0; i < Cfgs.Length; i++)
        {
            // Matches the asset's name and returns the first match.
            if (Cfgs[i].name == monsterId) return Cfgs[i];
        }

        return null;
    }

    public MonsterCfg[] GetMonsterCfgsByTier(int tier)
    {
        List<MonsterCfg> monsters = new List<MonsterCfg>();
        for (int i = 0; i < Cfgs.Length; i++)
        {
            if (Cfgs[i].Tier == tier) monsters.Add(Cfgs[i]);
        }

        return monsters.ToArray();
    }
}
