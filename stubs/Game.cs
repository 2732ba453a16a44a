// Stand-in for the game itself: plain classes that hold the state the plug-in reads and writes,
// and do the least that lets its code run. Names the plug-in does not give (Game, Region,
// ScavengerAI, ThreatTracker, CreatureRepresentation, Room) are this stand-in's own.
using System.Collections.Generic;
using RWCustom;
using UnityEngine;

// An extensible enum: an entry made with register true is added to the list of its kind.
public abstract class ExtEnum<T> where T : ExtEnum<T> {
    public static readonly List<string> values = new List<string>();
    public readonly string value;

    protected ExtEnum(string value, bool register) {
        this.value = value;
        if (register && !values.Contains(value)) values.Add(value);
    }

    public override string ToString() => value;
}

public static class MultiplayerUnlocks {
    public class SandboxUnlockID : ExtEnum<SandboxUnlockID> {
        public static readonly SandboxUnlockID FireSpear = new SandboxUnlockID("FireSpear", true);
        public SandboxUnlockID(string value, bool register) : base(value, register) { }
    }
}

public struct EntityID {
    public int number;

    public override string ToString() => $"ID.{number}";
    /// <summary>
    /// Writes and reads only the number, as "ID.7". The game's EntityID also carries a spawner and
    /// is written as "ID.spawner.number", a form this FromString cannot parse.
    /// </summary>
    public static EntityID FromString(string s) => new EntityID { number = int.Parse(s.Substring(3)) };
}

public struct WorldCoordinate {
    public int room, x, y;

    public override string ToString() => $"{room}.{x}.{y}";
    public static WorldCoordinate FromString(string s) {
        string[] p = s.Split('.');
        return new WorldCoordinate { room = int.Parse(p[0]), x = int.Parse(p[1]), y = int.Parse(p[2]) };
    }
}

public class Game {
    public int clock;
    int nextID;

    public EntityID GetNewID() => new EntityID { number = nextID++ };
}

public class Region {
    public string name;
}

public class World {
    public Game game = new Game();
    public Region region = new Region();
    public readonly List<AbstractRoom> abstractRooms = new List<AbstractRoom>();

    public AbstractRoom GetAbstractRoom(WorldCoordinate pos) => abstractRooms.Find(r => r.index == pos.room);
}

public class AbstractRoom {
    public int index;
    public readonly List<AbstractWorldEntity> entities = new List<AbstractWorldEntity>();

    public void AddEntity(AbstractWorldEntity ent) { entities.Add(ent); }
}

public abstract class AbstractWorldEntity {
    public World world;
    public WorldCoordinate pos;
    public EntityID ID;
}

public class AbstractPhysicalObject : AbstractWorldEntity {
    public class AbstractObjectType : ExtEnum<AbstractObjectType> {
        public static readonly AbstractObjectType Creature = new AbstractObjectType("Creature", true);
        public static readonly AbstractObjectType Spear = new AbstractObjectType("Spear", true);
        public AbstractObjectType(string value, bool register) : base(value, register) { }
    }

    // Like every stick, it is recorded on both objects.
    public class CreatureGripStick {
        public AbstractPhysicalObject A, B;
        public int grasp;

        public CreatureGripStick(AbstractCreature creature, AbstractPhysicalObject carried, int grasp, bool carry) {
            A = creature;
            B = carried;
            this.grasp = grasp;
            A.stuckObjects.Add(this);
            B.stuckObjects.Add(this);
        }
    }

    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public readonly List<CreatureGripStick> stuckObjects = new List<CreatureGripStick>();

    public AbstractPhysicalObject(World world, AbstractObjectType type, PhysicalObject realizedObject, WorldCoordinate pos, EntityID ID) {
        this.world = world;
        this.type = type;
        this.realizedObject = realizedObject;
        this.pos = pos;
        this.ID = ID;
    }

    /// <summary>
    /// The body is empty here, so only subclasses that override Realize get a realized object. The
    /// game's own Realize builds the object for its built-in types.
    /// </summary>
    public virtual void Realize() { }
}

public class AbstractSpear : AbstractPhysicalObject {
    public AbstractSpear(World world, Spear realizedObject, WorldCoordinate pos, EntityID ID, bool explosive) : base(world, AbstractObjectType.Spear, realizedObject, pos, ID) { }
}

public class AbstractCreature : AbstractPhysicalObject {
    public Creature realizedCreature;

    public AbstractCreature(World world, WorldCoordinate pos, EntityID ID) : base(world, AbstractObjectType.Creature, null, pos, ID) { }
}

public class AbstractCreatureAI {
    public World world;
    public AbstractCreature parent;

    public AbstractCreatureAI(World world, AbstractCreature parent) { this.world = world; this.parent = parent; }
}

public class ScavengerAbstractAI : AbstractCreatureAI {
    public class ScavengerSquad {
        public enum MissionID { None, GuardOutpost, ProtectCreature }
        public MissionID missionType;
    }

    public ScavengerSquad squad;
    // How many times the game's own den restock ran.
    public int denRestocks;

    public ScavengerAbstractAI(World world, AbstractCreature parent) : base(world, parent) { }

    /// <summary>
    /// With no hooks this always gives a plain, non-explosive spear, whereas the game's TradeItem
    /// picks among several kinds of item.
    /// </summary>
    public AbstractPhysicalObject TradeItem(bool main) =>
        On.ScavengerAbstractAI.Chain((self, m) => new AbstractSpear(self.world, null, self.parent.pos, self.world.game.GetNewID(), false))(this, main);

    /// <summary>
    /// Only counts the run, so any item the scavenger holds afterwards came from a hook. The game's
    /// restock gives the scavenger gear itself.
    /// </summary>
    public void ReGearInDen() => On.ScavengerAbstractAI.Chain(self => self.denRestocks++)(this);
}

public class CreatureTemplate {
    public enum Type { Slugcat, Scavenger, BigSpider, SpitterSpider }
    public Type type;
    public CreatureTemplate(Type type) { this.type = type; }
}

public class BodyChunk {
    public Vector2 pos, lastPos, vel;
    public bool goThroughFloors;
}

// A room in play: its floor is a flat line at height floor.
public class Room {
    public Game game;
    public float floor;
    public readonly List<PhysicalObject> objects = new List<PhysicalObject>();

    public Room(Game game, float floor) { this.game = game; this.floor = floor; }

    public void AddObject(PhysicalObject obj) {
        objects.Add(obj);
        obj.room = this;
    }
}

public abstract class PhysicalObject {
    public AbstractPhysicalObject abstractPhysicalObject;
    public Room room;
    public BodyChunk firstChunk = new BodyChunk();
    public float airFriction = 0.999f, gravity = 0.9f;
    public bool CollideWithTerrain;
}

public class Creature : PhysicalObject {
    public class Grasp {
        public PhysicalObject grabbed;
        public Grasp(PhysicalObject grabbed) { this.grabbed = grabbed; }
    }

    public CreatureTemplate Template;
    public Grasp[] grasps = new Grasp[4];
    // The longest stun given, in ticks.
    public int stun;

    public Creature(CreatureTemplate.Type type) { Template = new CreatureTemplate(type); }

    public void Stun(int st) {
        if (st > stun) stun = st;
    }
}

public class BigSpider : Creature {
    public BigSpider(bool spitter) : base(spitter ? CreatureTemplate.Type.SpitterSpider : CreatureTemplate.Type.BigSpider) { }
}

public class Player : Creature {
    public enum ObjectGrabability { CantGrab, OneHand, BigOneHand }
    public Player() : base(CreatureTemplate.Type.Slugcat) { }
}

public class CreatureRepresentation {
    public AbstractCreature representedCreature;
    public CreatureRepresentation(AbstractCreature representedCreature) { this.representedCreature = representedCreature; }
}

public class ThreatTracker {
    public CreatureRepresentation mostThreateningCreature;
}

public class ScavengerAI {
    public ThreatTracker threatTracker = new ThreatTracker();
}

public class Scavenger : Creature {
    public ScavengerAI AI = new ScavengerAI();
    public Scavenger() : base(CreatureTemplate.Type.Scavenger) { }
}

public class Spear : PhysicalObject {
    public enum Mode { Free, StuckInWall, StuckInCreature }
    public Mode mode;
    public PhysicalObject stuckInObject;
    public float spearDamageBonus = 1f;
    public int blink;
    public Color blinkColor = new Color(1f, 1f, 1f);
    // The direction the spear points in.
    public Vector2 rotation = new Vector2(1f, 0f);

    public Spear(AbstractPhysicalObject abstractPhysicalObject, World world) {
        this.abstractPhysicalObject = abstractPhysicalObject;
        firstChunk.pos = firstChunk.lastPos = new Vector2(abstractPhysicalObject.pos.x * 20f + 10f, abstractPhysicalObject.pos.y * 20f + 10f);
    }

    public virtual void ChangeMode(Mode newMode) { mode = newMode; }

    // What a hit does: the spear lodges in the creature.
    public void LodgeInCreature(Creature creature) {
        stuckInObject = creature;
        ChangeMode(Mode.StuckInCreature);
    }

    public virtual void Update(bool eu) {
        firstChunk.lastPos = firstChunk.pos;
        // Only adds velocity to position, with no gravity, friction or terrain, all of which the
        // game's spear applies in its update.
        firstChunk.pos += firstChunk.vel;
    }

    public virtual void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) { }
    public virtual void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContainer) { }
    public virtual void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) { }

    // Places sprite 0 at the spear and turns it to the spear's direction.
    public virtual void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) {
        Vector2 p = Vector2.Lerp(firstChunk.lastPos, firstChunk.pos, timeStacker) - camPos;
        sLeaser.sprites[0].x = p.x;
        sLeaser.sprites[0].y = p.y;
        sLeaser.sprites[0].rotation = Custom.VecToDeg(rotation);
    }
}

public static class SharedPhysics {
    public struct TerrainCollisionData {
        public Vector2 pos, lastPos, vel;
        public float rad;
        public IntVector2 contactPoint;
        public bool goThroughFloors;

        public TerrainCollisionData Set(Vector2 pos, Vector2 lastPos, Vector2 vel, float rad, IntVector2 contactPoint, bool goThroughFloors) {
            this.pos = pos;
            this.lastPos = lastPos;
            this.vel = vel;
            this.rad = rad;
            this.contactPoint = contactPoint;
            this.goThroughFloors = goThroughFloors;
            return this;
        }
    }

    // A point below the room's floor is put on it, and its downward speed stopped.
    public static TerrainCollisionData VerticalCollision(Room room, TerrainCollisionData cd) {
        if (cd.pos.y - cd.rad < room.floor) {
            cd.pos.y = room.floor + cd.rad;
            if (cd.vel.y < 0f) cd.vel.y = 0f;
            cd.contactPoint.y = -1;
        }
        return cd;
    }

    /// <summary>
    /// Both return the data unchanged, so only the flat floor ever stops a chunk, whereas the game
    /// checks walls and slopes against its tiles.
    /// </summary>
    public static TerrainCollisionData HorizontalCollision(Room room, TerrainCollisionData cd) => cd;
    public static TerrainCollisionData SlopesVertically(Room room, TerrainCollisionData cd) => cd;
}

public class RoomPalette {
    public Color blackColor = new Color(0.01f, 0.01f, 0.01f), fogColor = new Color(0.5f, 0.5f, 0.6f);
}

public class RoomCamera {
    public class SpriteLeaser {
        public FSprite[] sprites;
    }

    readonly Dictionary<string, FContainer> containers = new Dictionary<string, FContainer>();
    public RoomPalette currentPalette = new RoomPalette();

    public FContainer ReturnFContainer(string layerName) {
        if (!containers.TryGetValue(layerName, out FContainer container)) containers[layerName] = container = new FContainer();
        return container;
    }
}
