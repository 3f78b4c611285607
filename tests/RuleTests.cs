using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, each group through the scene's own objects.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void PlayAreaCountsItsLeftAndBottomEdgesInsideAndItsRightAndTopEdgesOutside()
    {
        GridMap map = GridMap.Inst;
        Assert.True(map.PlayAreaContains(0, 0));
        Assert.False(map.PlayAreaContains(25, 0));
        Assert.False(map.PlayAreaContains(0, -30));
        Assert.True(map.PlayAreaContains(-20, 0));
        Assert.True(map.PlayAreaContains(0, -24));
        Assert.False(map.PlayAreaContains(20, 0));
        Assert.False(map.PlayAreaContains(0, 16));
    }

    [Fact]
    public void AllocateResourcesGivesAllThenWhatIsLeftThenNothing()
    {
        Game.GivePlayerResources(5);

        Assert.Equal(3, Game.AllocateResources(3));
        Assert.Equal(2, Game.AllocateResources(5));
        Assert.Equal(0, Game.SessionPlayerData.resources);
        Assert.Equal(0, Game.AllocateResources(1));
        Assert.Equal(0, Game.SessionPlayerData.resources);
    }

    [Fact]
    public void TierWindowWidensUntilAConfigFits()
    {
        Game.GameCfg.BatchSizeLow = 0.1f;
        Game.GameCfg.BatchSizeHigh = 0.1f;

        // Wave 4 of 4 tiers: ranks 0.9 to 1.1 hold no spider (0.5, 1.5, 2.5); widened twice to
        // 0.4 to 1.6 they hold tiers 0 and 1, and 4 - 1.1 / 4 * 5 gives 2 monsters.
        Monsters.SetupForWave(4);

        Assert.Equal(2, Monsters.MonstersToSpawnThisWave.Count);
        Assert.All(Monsters.MonstersToSpawnThisWave, id => Assert.Contains(id, new[] { "Spider_T0", "Spider_T1" }));

        // Wave 12 of 3 tiers: the window clamps to 3 to 3 and gathers tier 3 alone (3.5), which
        // even the widest window, 0 to 3, cannot hold, so the wave queues none.
        Game.GameCfg.TotalTiers = 3;
        Assert.True(Task.Run(() => Monsters.SetupForWave(12)).Wait(5000), "SetupForWave never returned");
        Assert.Empty(Monsters.MonstersToSpawnThisWave);
    }

    [Fact]
    public void MonsterSpeedComesFromItsWalkSpeedAndEachKillCountsOnce()
    {
        Monsters.SpawnMonster("Spider_T1");
        Monster m = Spawned.Single();
        float walk = m.Cfg.WalkSpeed;

        m.MoveTo(Vector3.zero, 1.5f);
        m.MoveTo(Vector3.one, 1.5f);
        Assert.Equal(walk * 1.5f, m.NavAgent.speed, 4);
        m.SetSpeedMultiplier(2);
        Assert.Equal(walk * 2, m.NavAgent.speed, 4);
        m.ResetSpeedMultiplier();
        Assert.Equal(walk, m.NavAgent.speed, 4);

        m.Hit(m.Health);
        m.Hit(5);
        Assert.Equal(1, Game.MonstersKilledThisWave);
    }

    [Fact]
    public void AShotHurtsOnlyTheFirstSpiderItTouches()
    {
        Monsters.SpawnMonster("Spider_T1");
        Monsters.SpawnMonster("Spider_T1");
        Monster first = Spawned[0], second = Spawned[1];
        second.transform.position += new Vector3(0.5f, 0, 0);
        Projectile shot = Object.Instantiate(Resources.Load<Projectile>("Prefabs/Projectile"));
        shot.transform.position = first.transform.position + new Vector3(-2, 0.5f, 0);
        shot.transform.forward = new Vector3(1, 0, 0);

        // It detonates on the first and flies on through the second before it is destroyed.
        shot.FireTo(first.transform, shot.transform.forward, 15, 1, 8);
        Wait(0.5f);

        Assert.Equal(first.Cfg.MaxHealth - 8, first.Health);
        Assert.Equal(second.Cfg.MaxHealth, second.Health);
    }

    [Fact]
    public void AnImmortalNexusKeepsOneHealthAndAMortalOneFalls()
    {
        NexusController nexus = Game.GetNexus();
        nexus.IsImmortal = true;
        nexus.Hit(Vector3.zero, 150);
        Assert.Equal(1, nexus.Health);

        nexus.IsImmortal = false;
        nexus.Hit(Vector3.zero, 3);
        Assert.Equal(-2, nexus.Health);
    }
}
