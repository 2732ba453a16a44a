/*
 * Realizes the tranq spear as a spear carrying a two-point maggot that hangs from its tip and is
 * drawn as a tapered mesh. Update runs the base spear physics, steps the maggot points toward an
 * anchor on the needle, and spends the abstract object's juice to stun any creature the spear is
 * stuck in. DrawSprites reads needleDir back from the spear sprite's rotation, so the anchor that
 * Update uses follows the drawn spear. Juice also sets bloat and maggotRot, which shape the mesh
 * and tint it through ApplyPalette, called on every draw.
 */
using RWCustom;
using UnityEngine;

namespace Tranqspears;

public class TranqSpear : Spear
{
    /// <summary>
    /// The abstract object, which holds juice, so the saved state and the realized state read and
    /// write the same value.
    /// </summary>
    public TranqSpearAbstract data;

    private const int meshSegs = 9;
    /// <summary>
    /// needleDir is set from the spear sprite's rotation in DrawSprites; lastNeedleDir is copied
    /// from it at the start of each Update for interpolation.
    /// </summary>
    public Vector2 needleDir, lastNeedleDir;
    public SharedPhysics.TerrainCollisionData scratchTerrainCollisionData;
    public Color maggotColor;
    /// <summary>
    /// Two maggot points, with the head in row 0 and the tail in row 1; column 0 is position,
    /// column 1 the previous position and column 2 velocity.
    /// </summary>
    public Vector2[,] maggotBody = new Vector2[2, 3];
    /// <summary>
    /// sizeFac scales collision radii, link lengths and mesh widths; bloat and maggotRot are
    /// rewritten from juice on every Update, and squeeze is set only while a creature is being
    /// drained.
    /// </summary>
    public float sizeFac = 0.7f;
    public float bloat = 0.6f;
    public float squeeze = 0;
    public float maggotRot = 0;
    /// <summary>
    /// Both maggot points start on the spear's chunk with previous positions equal, and their
    /// velocity entries stay zero, so the first step starts from rest.
    /// </summary>
    public TranqSpear(TranqSpearAbstract abstr) : base(abstr, abstr.world)
    {
        data = abstr;
        // needleDir is random until the first DrawSprites sets it from the sprite rotation.
        needleDir = Custom.RNV();

        lastNeedleDir = needleDir;

        maggotBody[0, 0] = firstChunk.pos;
        maggotBody[1, 0] = firstChunk.pos;

        maggotBody[0, 1] = firstChunk.pos;
        maggotBody[1, 1] = firstChunk.pos;
    }
    /// <summary>
    /// A spear that would lodge in a wall is switched to Free instead, so it drops rather than
    /// sticking; every other mode passes through unchanged.
    /// </summary>
    public override void ChangeMode(Mode newMode)
    {
        if (newMode != Mode.StuckInWall) {
            base.ChangeMode(newMode);
        }
        else {
            base.ChangeMode(Mode.Free);
        }
    }
    public override void Update(bool eu)
    {
        lastNeedleDir = needleDir;

        base.Update(eu);

        CollideWithTerrain = true;


        // The maggot anchor sits 14 units along the needle, or on the chunk itself while stuck in
        // a creature; DrawSprites uses the same offset.
        MaggotBodyUpdate(firstChunk.pos + needleDir * (mode == Mode.StuckInCreature ? 0f : 14f));
        if (mode == Mode.StuckInCreature) {
            // Each tick spent stuck in a creature with juice left stuns it for 30 ticks and spends
            // 0.01 juice, so a full spear drains in about 100 ticks.
            if (stuckInObject is Creature c && data.juice > 0) {
                c.Stun(30);
                data.juice -= 0.01f;
                // (sin + 1) / 2 + 0.5 ranges from 0.5 to 1.5 and is clamped to 0.5 to 1, so
                // squeeze swings between 0 and 0.5: it is 0 whenever the sine is non-negative and
                // 0.5 when the sine is -1.
                squeeze = 1f - Mathf.Clamp01((Mathf.Sin(room.game.clock / 3f) + 1) / 2f + 0.5f);
            }
            // Being stuck in a spitter spider refills juice to full every tick, whatever was spent
            // above.
            if (stuckInObject is BigSpider bs && bs.Template.type == CreatureTemplate.Type.SpitterSpider)
            {
                data.juice = 1f;
            }
        }

        // Full juice gives bloat 1 and rot 0; empty juice gives bloat 0 and rot 1.
        maggotRot = 1f-data.juice;
        bloat = data.juice;

        // Any juice left keeps the bonus at 0.1; once juice is zero or below, the second test
        // always holds and the bonus becomes 1.1.
        if (data.juice > 0f) {
            spearDamageBonus = 0.1f;
        }
        else if (data.juice < 0.2f) {
            spearDamageBonus = 1.1f;
        }
    }
    /// <summary>
    /// Steps both maggot points one tick toward pos, the anchor. It integrates velocity with the
    /// spear's air friction and gravity, collides each point with terrain, and pulls the points
    /// into a chain with rest length 5 × sizeFac = 3.5 units. It then resists the body folding back
    /// over the anchor.
    /// </summary>
    public void MaggotBodyUpdate(Vector2 pos)
    {
        for (int i = 0; i < maggotBody.GetLength(0); i++) {
            maggotBody[i, 1] = maggotBody[i, 0];
            maggotBody[i, 0] += maggotBody[i, 2];
            maggotBody[i, 2] *= airFriction;
            maggotBody[i, 2].y -= gravity;
        }

        for (int i = 0; i < maggotBody.GetLength(0); i++) {
            // The collision radius shrinks along the body: 2.5 × 0.7 = 1.75 for the head and 2 ×
            // 0.7 = 1.4 for the tail.
            SharedPhysics.TerrainCollisionData scratchTerrainCollisionData = this.scratchTerrainCollisionData.Set(maggotBody[i, 0], maggotBody[i, 1], maggotBody[i, 2], (2.5f - (i * 0.5f)) * sizeFac, default(IntVector2), firstChunk.goThroughFloors);
            scratchTerrainCollisionData = SharedPhysics.VerticalCollision(room, scratchTerrainCollisionData);
            scratchTerrainCollisionData = SharedPhysics.HorizontalCollision(room, scratchTerrainCollisionData);
            scratchTerrainCollisionData = SharedPhysics.SlopesVertically(room, scratchTerrainCollisionData);
            maggotBody[i, 0] = scratchTerrainCollisionData.pos;
            maggotBody[i, 2] = scratchTerrainCollisionData.vel;
            // Touching the floor keeps only 40% of horizontal speed.
            if (scratchTerrainCollisionData.contactPoint.y < 0) {
                maggotBody[i, 2].x *= 0.4f;
            }
            if (i == 0) {
                // The excess over rest length is split half into position and half into velocity:
                // a head 10 units from pos has an excess of 6.5, so it moves 3.25 closer and gains
                // 3.25 of speed toward pos.
                Vector2 headPull = Custom.DirVec(maggotBody[i, 0], pos) * (Vector2.Distance(maggotBody[i, 0], pos) - (5f * sizeFac));
                maggotBody[i, 0] += headPull * 0.5f;
                maggotBody[i, 2] += headPull * 0.5f;
            }
            else {
                // The tail link moves both ends by equal amounts in opposite directions, so their
                // midpoint stays where it was.
                Vector2 linkPull = Custom.DirVec(maggotBody[i, 0], maggotBody[i - 1, 0]) * (Vector2.Distance(maggotBody[i, 0], maggotBody[i - 1, 0]) - (5f * sizeFac));
                maggotBody[i, 0] += linkPull * 0.5f;
                maggotBody[i, 2] += linkPull * 0.5f;
                maggotBody[i - 1, 0] -= linkPull * 0.5f;
                maggotBody[i - 1, 2] -= linkPull * 0.5f;
            }
        }

        // foldBack compares the head-to-anchor direction with the tail-to-head direction. A dot
        // product of 0.25 or more gives 0, -0.75 or less gives 1, and -0.25 gives 0.5 squared =
        // 0.25, so the value grows only as the body folds back toward the anchor.
        float foldBack = Mathf.Pow(Mathf.InverseLerp(0.25f, -0.75f, Vector2.Dot((pos - maggotBody[0, 0]).normalized, (maggotBody[0, 0] - maggotBody[1, 0]).normalized)), 2f);
        maggotBody[1, 2] -= Custom.DirVec(maggotBody[1, 0], pos) * foldBack * 1.5f * sizeFac;
        maggotBody[1, 0] -= Custom.DirVec(maggotBody[1, 0], pos) * foldBack * 1.5f * sizeFac;

        // Both points also get a velocity nudge toward a spot 5 units back along the needle from
        // pos, scaled by foldBack.
        for (int j = 0; j < maggotBody.GetLength(0); j++) {
            maggotBody[j, 2] += Custom.DirVec(maggotBody[j, 0], pos - needleDir * 5f) * foldBack;
        }
    }
    public override void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        // Sprite 0 is the spear, 1 a single-quad band, 2 the body with meshSegs quads, and 3 the
        // highlight. DrawSprites writes body quads 2 to meshSegs - 2 into sprite 3, which is six
        // quads for meshSegs 9, so sprite 3's segment count must follow meshSegs. Each corner of
        // sprite 1 is a body vertex (4, 5, 16 or 17) pushed 5 units outward, then moved halfway
        // toward the anchor.
        sLeaser.sprites = new FSprite[4];
        sLeaser.sprites[0] = new FSprite("SmallSpear");
        sLeaser.sprites[1] = TriangleMesh.MakeLongMesh(1, pointyTip: false, customColor: true);
        sLeaser.sprites[1].color = new Color(0.34375f, 0.29296875f, 0.25f);

        sLeaser.sprites[2] = TriangleMesh.MakeLongMesh(meshSegs, pointyTip: false, customColor: true);
        sLeaser.sprites[3] = TriangleMesh.MakeLongMesh(6, pointyTip: false, customColor: true);

        AddToContainer(sLeaser, rCam, null);
    }
    public override void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContainer)
    {
        if (newContainer == null) newContainer = rCam.ReturnFContainer("Items");

        // Body and highlight go in after the spear, and sprite 1 goes in last, so the band draws
        // over the maggot.
        newContainer.AddChild(sLeaser.sprites[0]);
        newContainer.AddChild(sLeaser.sprites[2]);
        newContainer.AddChild(sLeaser.sprites[3]);
        newContainer.AddChild(sLeaser.sprites[1]);
    }
    public override void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        base.ApplyPalette(sLeaser, rCam, palette);
        // Sprite 0's base color is replaced: while blinking it shows blinkColor on half of the
        // calls, and otherwise it is black.
        if (blink > 0 && UnityEngine.Random.value < 0.5f) {
            sLeaser.sprites[0].color = blinkColor;
        }
        else {
            sLeaser.sprites[0].color = palette.blackColor;
        }

        // The cream base color is pulled 20% toward the fog color; rot then browns the body, neck
        // and highlight, with the highlight changing at half the rate.
        maggotColor = Color.Lerp(new Color(0.95f, 0.8f, 0.55f), palette.fogColor, 0.2f);
        Color neckColor = new Color(1f, 0f, 0f);
        Color highlightColor = new Color(1f, 1f, 1f);
        if (maggotRot > 0f) {
            maggotColor = Color.Lerp(maggotColor, new Color(0.6f, 0.4f, 0.2f), maggotRot);
            neckColor = Color.Lerp(neckColor, new Color(0.7f, 0.2f, 0.2f), maggotRot);
            highlightColor = Color.Lerp(highlightColor, new Color(0.9f, 0.5f, 0.5f), maggotRot * 0.5f);
        }
        // Vertex colors run from neck color to body color. t goes from 0 to 1 along the mesh, and
        // the mix starts at 25% body color. It reaches full body color at t = 0.2 when there is no
        // rot, but only at the tail when maggotRot is 1. The first two vertices then become the
        // highlight color.
        for (int i = 0; i < (sLeaser.sprites[2] as TriangleMesh).verticeColors.Length; i++) {
            float t = Mathf.InverseLerp(0f, (sLeaser.sprites[2] as TriangleMesh).verticeColors.Length - 1, i);
            (sLeaser.sprites[2] as TriangleMesh).verticeColors[i] = Color.Lerp(neckColor, maggotColor, 0.25f + Mathf.InverseLerp(0f, 0.2f + 0.8f * maggotRot, t) * 0.75f);
        }
        (sLeaser.sprites[2] as TriangleMesh).verticeColors[0] = highlightColor;
        (sLeaser.sprites[2] as TriangleMesh).verticeColors[1] = highlightColor;
        // Highlight alpha fades in over the first 20% of its mesh and is capped at 1 - 0.75 ×
        // maggotRot, which is 0.25 when fully rotted.
        for (int j = 0; j < (sLeaser.sprites[3] as TriangleMesh).verticeColors.Length; j++) {
            float t2 = Mathf.InverseLerp(0f, (sLeaser.sprites[3] as TriangleMesh).verticeColors.Length - 1, j);
            (sLeaser.sprites[3] as TriangleMesh).verticeColors[j] = Custom.RGB2RGBA(highlightColor, Mathf.InverseLerp(0f, 0.2f, t2) * (1f - 0.75f * maggotRot));
        }
    }
    public override void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        base.DrawSprites(sLeaser, rCam, timeStacker, camPos);
        // needleDir follows the spear sprite's rotation as set by the base drawing, and the next
        // Update uses it to place the anchor.
        needleDir = Custom.DegToVec(sLeaser.sprites[0].rotation);

        Vector2 anchorOffset = needleDir * (mode == Mode.StuckInCreature ? 0f : 14f);
        Vector2 anchor = Vector2.Lerp(firstChunk.lastPos, firstChunk.pos, timeStacker) + anchorOffset;
        Vector2 head = Vector2.Lerp(maggotBody[0, 1], maggotBody[0, 0], timeStacker);
        Vector2 tail = Vector2.Lerp(maggotBody[1, 1], maggotBody[1, 0], timeStacker);

        // The negated needle direction, slerped between ticks so the maggot turns smoothly.
        Vector2 reverseNeedleDir = -Vector3.Slerp(lastNeedleDir, needleDir, timeStacker);
        Vector2 anchorToHead = Custom.DirVec(anchor, head);
        Vector2 headToTail = Custom.DirVec(head, tail);
        // The anchor moves 7 × 0.7 = 4.9 units further along the needle. The tail shifts along the
        // anchor-to-head direction by 3 × (1 - bloat) × 0.7, which is 2.1 units when empty and
        // none when full.
        anchor -= reverseNeedleDir * 7f * sizeFac;
        tail += anchorToHead * (3 * (1f - bloat)) * sizeFac;
        // lastPoint starts 18 units along the needle from the anchor, so the first quad's inner
        // edge lies between there and the first point.
        Vector2 lastPoint = anchor - reverseNeedleDir * 18f;
        float lastWidth = 0f;

        // The width factor falls from 1 for a body 20 units long or less to 0.3 for 140 units or
        // more, which thins a stretched maggot.
        float widthFac = Custom.LerpMap(Vector2.Distance(anchor, head) + Vector2.Distance(head, tail), 20f, 140f, 1f, 0.3f, 2f);
        Vector2 highlightDir = Custom.DegToVec(-45f);

        for (int i = 0; i < meshSegs; i++) {
            float val = Mathf.InverseLerp(1f, meshSegs - 1f, i);
            // The first two segments are fixed at 0.5 and 1.5 wide; later ones follow val, which
            // goes from 0 at i = 1 to 1 at i = meshSegs - 1.
            float width = (i < 2) ? (0.5f + i) : (Custom.LerpMap(val, 0.5f, 1f, Mathf.Lerp(3f, 2.5f, val), 1f, 3f) * widthFac);
            if (bloat > 0 && i > 1) {
                // Bloat scales the width by 1.2 plus up to 0.65 × bloat at mid-body, through sin(π
                // val). Width is then pulled toward 1 near val = 1 - squeeze. With squeeze 0, only
                // the last segment is pulled halfway. With squeeze 0.5, every segment past val 0.6
                // is pulled 75%, ramping up over the range 0.4 to 0.6.
                width = Mathf.Lerp(width * (1.2f + 0.65f * Mathf.Sin(Mathf.PI * val) * bloat), 1, (0.5f + 0.5f * squeeze) * Mathf.InverseLerp(1f - squeeze - 0.1f, 1f - squeeze + 0.1f, val));
            }
            width *= sizeFac;
            Vector2 p;
            if (i == 0) {
                p = anchor - reverseNeedleDir * 4f;
            }
            else if (val < 0.5f) {
                // First half of the body curves from the anchor to the head, the second half from
                // the head to the tail.
                p = Custom.Bezier(anchor, anchor + reverseNeedleDir * 2f, head, head - anchorToHead * 4f, Mathf.InverseLerp(0f, 0.5f, val));
            }
            else {
                p = Custom.Bezier(head, head + anchorToHead * 4f, tail, tail - headToTail * 2f, Mathf.InverseLerp(0.5f, 1f, val));
            }
            // Each quad's first two vertices sit at the midpoint of the previous and current
            // points, using the averaged width; the last two sit at the current point with the
            // current width.
            Vector2 perp = Custom.PerpendicularVector(p, lastPoint);
            (sLeaser.sprites[2] as TriangleMesh).MoveVertice(i * 4, (lastPoint + p) / 2f - perp * (width + lastWidth) * 0.5f - camPos);
            (sLeaser.sprites[2] as TriangleMesh).MoveVertice(i * 4 + 1, (lastPoint + p) / 2f + perp * (width + lastWidth) * 0.5f - camPos);
            (sLeaser.sprites[2] as TriangleMesh).MoveVertice(i * 4 + 2, p - perp * width - camPos);
            (sLeaser.sprites[2] as TriangleMesh).MoveVertice(i * 4 + 3, p + perp * width - camPos);
            // Segments 2 to meshSegs - 2 also feed the highlight mesh, shifted by highlightDir ×
            // width × d and narrowed by d, which is 0.2 at both ends and rises to 0.5 between
            // them.
            if (i > 1 && i < meshSegs - 1) {
                float d = Mathf.Lerp(0.2f, 0.5f, Mathf.Sin(Mathf.PI * Mathf.Pow(Mathf.InverseLerp(2f, meshSegs - 2, i), 0.5f)));
                (sLeaser.sprites[3] as TriangleMesh).MoveVertice((i - 2) * 4, (lastPoint + highlightDir * lastWidth * d + p + highlightDir * width * d) / 2f - perp * (width + lastWidth) * 0.5f * d - camPos);
                (sLeaser.sprites[3] as TriangleMesh).MoveVertice((i - 2) * 4 + 1, (lastPoint + highlightDir * lastWidth * d + p + highlightDir * width * d) / 2f + perp * (width + lastWidth) * 0.5f * d - camPos);
                (sLeaser.sprites[3] as TriangleMesh).MoveVertice((i - 2) * 4 + 2, p + highlightDir * width * d - perp * width * d - camPos);
                (sLeaser.sprites[3] as TriangleMesh).MoveVertice((i - 2) * 4 + 3, p + highlightDir * width * d + perp * width * d - camPos);
            }
            lastPoint = p;
            lastWidth = width;
        }

        (sLeaser.sprites[1] as TriangleMesh).MoveVertice(0, Vector2.Lerp((sLeaser.sprites[2] as TriangleMesh).vertices[4] - Custom.DirVec((sLeaser.sprites[2] as TriangleMesh).vertices[4], (sLeaser.sprites[2] as TriangleMesh).vertices[5]) * 5f, anchor - camPos, 0.5f));
        (sLeaser.sprites[1] as TriangleMesh).MoveVertice(1, Vector2.Lerp((sLeaser.sprites[2] as TriangleMesh).vertices[5] + Custom.DirVec((sLeaser.sprites[2] as TriangleMesh).vertices[4], (sLeaser.sprites[2] as TriangleMesh).vertices[5]) * 5f, anchor - camPos, 0.5f));
        (sLeaser.sprites[1] as TriangleMesh).MoveVertice(2, Vector2.Lerp((sLeaser.sprites[2] as TriangleMesh).vertices[16] - Custom.DirVec((sLeaser.sprites[2] as TriangleMesh).vertices[16], (sLeaser.sprites[2] as TriangleMesh).vertices[17]) * 5f, anchor - camPos, 0.5f));
        (sLeaser.sprites[1] as TriangleMesh).MoveVertice(3, Vector2.Lerp((sLeaser.sprites[2] as TriangleMesh).vertices[17] + Custom.DirVec((sLeaser.sprites[2] as TriangleMesh).vertices[16], (sLeaser.sprites[2] as TriangleMesh).vertices[17]) * 5f, anchor - camPos, 0.5f));
        // The palette is reapplied on every draw so the colors follow maggotRot as juice drains.
        ApplyPalette(sLeaser, rCam, rCam.currentPalette);
    }
}
