/*
 * Tests a realized tranq spear: its effect on a creature it is lodged in, how it behaves against
 * walls, and how it is drawn. InRoom builds an abstract spear with a chosen juice in a
 * ScavengerTests.NewWorld world, realizes it and adds it to a new Room. Drawn runs one Update
 * before creating and drawing the sprites, so drawing always starts from a spear that has updated
 * at least once.
 */
using System.Linq;
using Tranqspears;
using UnityEngine;
using Xunit;

[Collection("plugin")]
public class TranqSpearTests {
    static TranqSpear InRoom(float juice) {
        World world = ScavengerTests.NewWorld();
        TranqSpearAbstract spear = new TranqSpearAbstract(world, null, new WorldCoordinate { room = 1, x = 5, y = 3 }, world.game.GetNewID()) { juice = juice };
        spear.Realize();
        new Room(world.game, 0f).AddObject(spear.realizedObject);
        return (TranqSpear)spear.realizedObject;
    }

    [Fact]
    public void StuckInACreatureEachUpdateStunsItAndDrainsJuice() {
        TranqSpear spear = InRoom(1f);
        BigSpider spider = new BigSpider(false);
        spear.LodgeInCreature(spider);
        // Over 25 updates, juice falls from 1 to 0.75, which is 0.01 per update. The spider ends
        // with 30 stun, and the damage bonus at this juice is 0.1.
        for (int i = 0; i < 25; i++) spear.Update(false);
        Assert.Equal(30, spider.stun);
        Assert.Equal(0.75f, spear.data.juice, 3);
        Assert.Equal(0.1f, spear.spearDamageBonus);
    }

    [Fact]
    public void ADrySpearStunsNothingHitsHarderAndASpitterSpiderRefillsIt() {
        TranqSpear spear = InRoom(0f);
        BigSpider spider = new BigSpider(false);
        spear.LodgeInCreature(spider);
        // With no juice the spider gets no stun, and the damage bonus rises to 1.1.
        spear.Update(false);
        Assert.Equal(0, spider.stun);
        Assert.Equal(1.1f, spear.spearDamageBonus);
        // Going by the test name, the true flag makes a spitter spider. A single update lodged in
        // one refills the juice to 1.
        spear.LodgeInCreature(new BigSpider(true));
        spear.Update(false);
        Assert.Equal(1f, spear.data.juice);
    }

    [Fact]
    public void HittingAWallLeavesItFree() {
        TranqSpear spear = InRoom(1f);
        // The spear is asked to stick in the wall, but it must end up Free instead.
        spear.ChangeMode(Spear.Mode.StuckInWall);
        Assert.Equal(Spear.Mode.Free, spear.mode);
    }

    static RoomCamera.SpriteLeaser Drawn(TranqSpear spear, RoomCamera rCam) {
        RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser();
        spear.Update(false);
        spear.InitiateSprites(sLeaser, rCam);
        spear.DrawSprites(sLeaser, rCam, 1f, new Vector2(0f, 0f));
        return sLeaser;
    }

    [Fact]
    public void DrawingPlacesTheBodyAtTheSpearAndColoursItByJuice() {
        RoomCamera rCam = new RoomCamera();
        TranqSpear spear = InRoom(1f);
        RoomCamera.SpriteLeaser sLeaser = Drawn(spear, rCam);
        // Sprite 0 is skipped. Meshes 1 to 3 must have 4, 36 and 24 vertices.
        Assert.Equal(new[] { 4, 36, 24 }, sLeaser.sprites.Skip(1).Select(s => ((TriangleMesh)s).vertices.Length));
        Assert.All(sLeaser.sprites, s => Assert.Same(rCam.ReturnFContainer("Items"), s.container));
        // With a zero camera offset, every body vertex lies within 60 units of the spear's first
        // chunk.
        Assert.All(((TriangleMesh)sLeaser.sprites[2]).vertices, v => Assert.InRange(Vector2.Distance(v, spear.firstChunk.pos), 0f, 60f));
        Color[] full = ((TriangleMesh)sLeaser.sprites[2]).verticeColors;
        Color[] dry = ((TriangleMesh)Drawn(InRoom(0f), rCam).sprites[2]).verticeColors;
        // Vertex 20 of the body mesh must be coloured differently for a full spear and a dry one.
        Assert.NotEqual(full[20], dry[20]);
    }
}
