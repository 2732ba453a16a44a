// The host's part: loads the plug-in as BepInEx does, then plays the game's side of each job.
using System.Reflection;
using BepInEx;
using Tranqspears;

BaseUnityPlugin plugin = PluginLoader.Load(Assembly.Load("Tranqspears"))[0];
BepInPlugin info = plugin.GetType().GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"Loaded {info.Name} ({info.GUID}) version {info.Version}");

World world = new World { region = { name = args.Length > 0 ? args[0] : "SU" } };
AbstractRoom den = new AbstractRoom { index = 1 };
world.abstractRooms.Add(den);
ScavengerAbstractAI NewScavenger() => new ScavengerAbstractAI(world, new AbstractCreature(world, new WorldCoordinate { room = den.index, x = 5, y = 3 }, world.game.GetNewID()));

ScavengerAbstractAI trader = NewScavenger();
int tranqTrades = Enumerable.Range(0, 100).Count(_ => trader.TradeItem(true) is TranqSpearAbstract);
Console.WriteLine($"Region {world.region.name}: {tranqTrades} of 100 trades gave a tranquilizer spear");

ScavengerAbstractAI guard = NewScavenger();
guard.squad = new ScavengerAbstractAI.ScavengerSquad { missionType = ScavengerAbstractAI.ScavengerSquad.MissionID.GuardOutpost };
guard.ReGearInDen();
foreach (AbstractPhysicalObject.CreatureGripStick grip in guard.parent.stuckObjects)
    Console.WriteLine($"Outpost guard's den restock: grips a {grip.B.type} ({grip.B.GetType().Name}) in grasp {grip.grasp}");
Console.WriteLine($"Den room holds: {string.Join(", ", den.entities.Select(e => ((AbstractPhysicalObject)e).type))}");
