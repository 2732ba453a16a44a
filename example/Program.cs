// The host's part: loads the plug-in as BepInEx does, then plays the game's side of each job.
using System.Reflection;
using BepInEx;
using Fisobs.Core;
using Fisobs.Items;
using Fisobs.Properties;
using Tranqspears;

// PluginLoader creates each class marked with BepInPlugin and calls its OnEnable, so the plug-in's
// registration has run before anything below. Index 0 throws if the assembly has no such class.
BaseUnityPlugin plugin = PluginLoader.Load(Assembly.Load("Tranqspears"))[0];
BepInPlugin info = plugin.GetType().GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"Loaded {info.Name} ({info.GUID}) version {info.Version}");

// The region name comes from the first command-line argument, or "SU" when none is given, so trade
// counts can be compared across regions.
World world = new World { region = { name = args.Length > 0 ? args[0] : "SU" } };
AbstractRoom den = new AbstractRoom { index = 1 };
world.abstractRooms.Add(den);
WorldCoordinate pos = new WorldCoordinate { room = den.index, x = 5, y = 3 };
// Every scavenger shares the one world and den position, and each takes a fresh ID from the game's
// single counter.
ScavengerAbstractAI NewScavenger() => new ScavengerAbstractAI(world, new AbstractCreature(world, pos, world.game.GetNewID()));

ScavengerAbstractAI trader = NewScavenger();
// Each call goes through every hook on the TradeItem event. The body's own result is a plain
// AbstractSpear, so any tranquilizer spear counted here comes from a hook.
int tranqTrades = Enumerable.Range(0, 100).Count(_ => trader.TradeItem(true) is TranqSpearAbstract);
Console.WriteLine($"Region {world.region.name}: {tranqTrades} of 100 trades gave a tranquilizer spear");

ScavengerAbstractAI guard = NewScavenger();
// The mission is set before ReGearInDen runs, because the mission is the only thing that sets this
// guard apart from the trader.
guard.squad = new ScavengerAbstractAI.ScavengerSquad { missionType = ScavengerAbstractAI.ScavengerSquad.MissionID.GuardOutpost };
guard.ReGearInDen();
// A grip stick is recorded on both the scavenger and the item it holds, so this lists every item
// placed in the scavenger's grasps.
foreach (AbstractPhysicalObject.CreatureGripStick grip in guard.parent.stuckObjects)
    Console.WriteLine($"Outpost guard's den restock: grips a {grip.B.type} ({grip.B.GetType().Name}) in grasp {grip.grasp}");
// The cast throws if the den holds any entity that is not an AbstractPhysicalObject.
Console.WriteLine($"Den room holds: {string.Join(", ", den.entities.Select(e => ((AbstractPhysicalObject)e).type))}");

Fisob fisob = Content.Fisobs[Enums.TranqSpear.value];
Fisobs.Sandbox.SandboxUnlock unlock = fisob.SandboxUnlocks[0];
SimpleIcon icon = (SimpleIcon)fisob.Icon;
Console.WriteLine($"Sandbox unlock {unlock.Type} under {unlock.Parent}, icon {icon.SpriteName} {icon.SpriteColor}, cost {fisob.SandboxPerformanceCost.Linear} linear, {fisob.SandboxPerformanceCost.Exponential} exponential");
// Spawn looks for the unlock in each registered fisob and parses with empty custom data, passing
// the unlock it found.
TranqSpearAbstract spawned = (TranqSpearAbstract)Content.Spawn(world, unlock.Type, pos, world.game.GetNewID());
Console.WriteLine($"Spawned from the sandbox: {spawned.type} with juice {spawned.juice}");

TranqSpearAbstract saved = new TranqSpearAbstract(world, null, pos, world.game.GetNewID()) { juice = 0.42f };
// Content.Load splits the line on '|' into type, ID, position and custom data, so ToString must
// give that form for the round trip to work.
string line = saved.ToString();
// Load returns null for a type no fisob has. The cast keeps that null, and the next line would
// then throw.
TranqSpearAbstract loaded = (TranqSpearAbstract)Content.Load(world, line);
Console.WriteLine($"Saved as \"{line}\", loaded back as {loaded.type} with juice {loaded.juice}");

// PropertiesOf reads realizedObject.abstractPhysicalObject.type, so the spear must be realized
// first.
saved.Realize();
ItemProperties properties = Content.PropertiesOf(saved.realizedObject);
// These starting values are passed by ref. Each property method may overwrite its value, and one
// left untouched prints as it was given.
Player.ObjectGrabability grabability = Player.ObjectGrabability.CantGrab;
bool throwable = false, lethal = false;
int collect = 0, pickup = 0, use = 0;
// Grasp 0 holds the spear, so the scavenger scoring calls find it in hand.
Scavenger holder = new Scavenger { grasps = { [0] = new Creature.Grasp(saved.realizedObject) } };
properties.Grabability(new Player(), ref grabability);
properties.Throwable(new Player(), ref throwable);
properties.ScavCollectScore(holder, ref collect);
properties.ScavWeaponPickupScore(holder, ref pickup);
properties.ScavWeaponUseScore(holder, ref use);
properties.LethalWeapon(holder, ref lethal);
Console.WriteLine($"A player is told: {grabability}, throwable {throwable}; a scavenger holding it: collect {collect}, pickup {pickup}, weapon use {use}, lethal {lethal}");

// The floor is at height 0, which is the line VerticalCollision keeps chunks above.
Room room = new Room(world.game, 0f);
room.AddObject(saved.realizedObject);
TranqSpear spear = (TranqSpear)saved.realizedObject;
saved.juice = 1f;
BigSpider spider = new BigSpider(false);
spear.LodgeInCreature(spider);
for (int i = 0; i < 25; i++) spear.Update(false);
Console.WriteLine($"After 25 updates in a big spider: juice {saved.juice:0.00}, stun {spider.stun}");
// A new spitter spider replaces the first spider as stuckInObject.
spear.LodgeInCreature(new BigSpider(true));
spear.Update(false);
Console.WriteLine($"After one update in a spitter spider: juice {saved.juice:0.00}");
spear.ChangeMode(Spear.Mode.StuckInWall);
Console.WriteLine($"Hitting a wall leaves it {spear.mode}");

RoomCamera rCam = new RoomCamera();
RoomCamera.SpriteLeaser sLeaser = new RoomCamera.SpriteLeaser();
spear.InitiateSprites(sLeaser, rCam);
// With timeStacker 1 the lerp gives the current position, and a zero camera position leaves sprite
// coordinates equal to room coordinates.
spear.DrawSprites(sLeaser, rCam, 1f, new UnityEngine.Vector2(0f, 0f));
Console.WriteLine($"Drawn: {sLeaser.sprites.Length} sprites, {rCam.ReturnFContainer("Items").children.Count} of them in the Items container");
// The third sprite is cast to a mesh. MakeLongMesh gives four vertices per segment, so Take(4)
// shows the first segment.
Console.WriteLine($"Spear at {spear.firstChunk.pos}, body mesh starts at {string.Join(" ", ((TriangleMesh)sLeaser.sprites[2]).vertices.Take(4))}");
