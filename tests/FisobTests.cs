/*
 * Checks the tranquilizer spear's fisob through Content's entry points. A spear written to a line
 * loads back with its type and juice, even across cultures. The single sandbox unlock sits under
 * the fire spear and spawns a full spear. The realized spear's properties give the expected
 * scavenger scores and player grab rules. All tests share one static world, so every spear draws
 * its ID from that world's one counter.
 */
using System.Globalization;
using Fisobs.Core;
using Fisobs.Properties;
using Tranqspears;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which matters because the fisob registry
/// and the hook events are static.
/// </summary>
[Collection("plugin")]
public class FisobTests {
    static readonly WorldCoordinate pos = new WorldCoordinate { room = 1, x = 2, y = 3 };
    static readonly World world = ScavengerTests.NewWorld();

    static TranqSpearAbstract NewSpear(float juice) => new TranqSpearAbstract(world, null, pos, world.game.GetNewID()) { juice = juice };

    [Fact]
    public void SavingAndLoadingKeepsTheTypeAndJuice() {
        TranqSpearAbstract spear = NewSpear(0.42f);
        TranqSpearAbstract loaded = Assert.IsType<TranqSpearAbstract>(Content.Load(world, spear.ToString()));
        Assert.Same(Enums.TranqSpear, loaded.type);
        Assert.Equal(0.42f, loaded.juice);
        // A line with empty custom data still loads, and it comes back with juice 1 rather than
        // the 0.3 it was saved with.
        Assert.Equal(1f, Assert.IsType<TranqSpearAbstract>(Content.Load(world, NewSpear(0.3f).SaveToString(""))).juice);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture writes 0.42 with a decimal comma. Loading the line under en-US checks
        // that the saved juice does not depend on culture, and finally restores the culture
        // whatever the assert does.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        string saved = spear.ToString();
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        try { Assert.Equal(0.42f, Assert.IsType<TranqSpearAbstract>(Content.Load(world, saved)).juice); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void TheSandboxUnlockSitsUnderTheFireSpearAndSpawnsAFullSpear() {
        Fisobs.Sandbox.SandboxUnlock unlock = Assert.Single(Content.Fisobs[Enums.TranqSpear.value].SandboxUnlocks);
        Assert.Same(MultiplayerUnlocks.SandboxUnlockID.FireSpear, unlock.Parent);
        TranqSpearAbstract spear = Assert.IsType<TranqSpearAbstract>(Content.Spawn(world, Enums.TranqSpearUnlock, pos, world.game.GetNewID()));
        Assert.Equal(1f, spear.juice);
    }

    static ItemProperties Realized(TranqSpearAbstract spear) {
        spear.Realize();
        return Content.PropertiesOf(spear.realizedObject);
    }

    /// <summary>
    /// Rows: juice 0.5 expects 4; juice 0.1 expects 7 with a spitter spider as the top threat and 3
    /// without one. At low juice the spitter threat adds 4.
    /// </summary>
    [Theory]
    [InlineData(0.5f, true, 4)]
    [InlineData(0.1f, true, 7)]
    [InlineData(0.1f, false, 3)]
    public void WeaponUseScoreFavoursJuiceThenASpitterThreat(float juice, bool spitterThreat, int expected) {
        TranqSpearAbstract spear = NewSpear(juice);
        ItemProperties properties = Realized(spear);
        Scavenger scav = new Scavenger { grasps = { [0] = new Creature.Grasp(spear.realizedObject) } };
        // Without this line mostThreateningCreature stays null. With it, the represented
        // creature's realized form is a spitter spider.
        if (spitterThreat) scav.AI.threatTracker.mostThreateningCreature = new CreatureRepresentation(new AbstractCreature(world, pos, world.game.GetNewID()) { realizedCreature = new BigSpider(true) });
        int score = 0;
        properties.ScavWeaponUseScore(scav, ref score);
        Assert.Equal(expected, score);
    }

    [Fact]
    public void APlayerCarriesItInOneHandAndMayThrowIt() {
        ItemProperties properties = Realized(NewSpear(1f));
        Player.ObjectGrabability grabability = Player.ObjectGrabability.CantGrab;
        bool throwable = false;
        properties.Grabability(new Player(), ref grabability);
        properties.Throwable(new Player(), ref throwable);
        Assert.Equal(Player.ObjectGrabability.BigOneHand, grabability);
        Assert.True(throwable);
    }
}
