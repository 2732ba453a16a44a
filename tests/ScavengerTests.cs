/*
 * Tests how scavengers hand out tranq spears in trades and when they restock in the den, using
 * fixed random seeds so the counts can be repeated. PluginFixture loads the plugin assembly once
 * for the "plugin" collection, which both test classes join. NewWorld builds a world whose only
 * abstract room has index 1, and NewScavenger places a scavenger in room 1. The den tests then
 * read spawned spears from abstractRooms[0], which is that same single room.
 */
using BepInEx;
using Tranqspears;
using Xunit;
using MissionID = ScavengerAbstractAI.ScavengerSquad.MissionID;

public class PluginFixture {
    /// <summary>
    /// Runs once for the whole "plugin" collection, so every test in it sees the plugin already
    /// loaded.
    /// </summary>
    public PluginFixture() { PluginLoader.Load(typeof(PluginMain).Assembly); }
}

[CollectionDefinition("plugin")]
public class PluginCollection : ICollectionFixture<PluginFixture> { }

[Collection("plugin")]
public class ScavengerTests {
    public static World NewWorld(string region = "SU") {
        World world = new World { region = { name = region } };
        world.abstractRooms.Add(new AbstractRoom { index = 1 });
        return world;
    }

    static ScavengerAbstractAI NewScavenger(World world) =>
        new ScavengerAbstractAI(world, new AbstractCreature(world, new WorldCoordinate { room = 1, x = 5, y = 3 }, world.game.GetNewID()));

    [Theory]
    [InlineData("SU", 20, 40)]
    [InlineData("HP", 77, 95)]
    public void TradesGiveTranqSpearsAtTheRegionsRate(string region, int min, int max) {
        // The fixed seed keeps the count reproducible. Out of 100 trades, SU must give 20 to 40
        // tranq spears and HP 77 to 95.
        UnityEngine.Random.InitState(1);
        ScavengerAbstractAI scav = NewScavenger(NewWorld(region));
        int tranq = 0;
        for (int i = 0; i < 100; i++) {
            AbstractPhysicalObject item = scav.TradeItem(true);
            if (item is TranqSpearAbstract spear) {
                tranq++;
                // Traded tranq spears start with full juice at the scavenger's own position. Every
                // other traded item must be a plain spear.
                Assert.Equal(1f, spear.juice);
                Assert.Equal(scav.parent.pos, spear.pos);
            }
            else Assert.IsType<AbstractSpear>(item);
        }
        Assert.InRange(tranq, min, max);
    }

    [Theory]
    [InlineData(MissionID.GuardOutpost)]
    [InlineData(MissionID.ProtectCreature)]
    public void GuardingSquadsAlwaysGetASpearInABackGraspInTheDen(MissionID mission) {
        UnityEngine.Random.InitState(2);
        World world = NewWorld();
        for (int i = 0; i < 20; i++) {
            ScavengerAbstractAI scav = NewScavenger(world);
            scav.squad = new ScavengerAbstractAI.ScavengerSquad { missionType = mission };
            scav.ReGearInDen();
            // The stick must be registered on both objects, the scavenger and the spear.
            AbstractPhysicalObject.CreatureGripStick grip = Assert.Single(scav.parent.stuckObjects);
            Assert.IsType<TranqSpearAbstract>(grip.B);
            Assert.Same(grip, Assert.Single(grip.B.stuckObjects));
            // The range 2 to 3 accepts either back grasp slot.
            Assert.InRange(grip.grasp, 2, 3);
            Assert.Contains(grip.B, world.abstractRooms[0].entities);
            // Each new scavenger has done exactly one restock after a single call.
            Assert.Equal(1, scav.denRestocks);
        }
    }

    [Fact]
    public void ScavengersWithNoSquadGetASpearInAboutOneRestockInTen() {
        UnityEngine.Random.InitState(3);
        World world = NewWorld();
        for (int i = 0; i < 300; i++) NewScavenger(world).ReGearInDen();
        // About one restock in ten, over 300, gives roughly 30 spears. The range 15 to 45 allows
        // for random spread.
        Assert.InRange(world.abstractRooms[0].entities.Count, 15, 45);
    }
}
