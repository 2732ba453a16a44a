// Stand-in for Fisobs, the item library: fisobs are kept by their object type, saved objects and
// sandbox unlocks are parsed through them, and item properties are asked of them. Content's
// Load, Spawn and PropertiesOf are the entries by which the game reaches it.
using System.Collections.Generic;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;
using UnityEngine;

namespace Fisobs.Core {
    public static class Content {
        public static readonly Dictionary<string, Fisob> Fisobs = new Dictionary<string, Fisob>();

        public static void Register(params Fisob[] content) {
            foreach (Fisob fisob in content) Fisobs[fisob.Type.value] = fisob;
        }

        // Reads a line written by SaveToString; null when no fisob has its type.
        public static AbstractPhysicalObject Load(World world, string line) {
            string[] parts = line.Split(new[] { '|' }, 4);
            if (!Fisobs.TryGetValue(parts[0], out Fisob fisob)) return null;
            return fisob.Parse(world, new EntitySaveData { ID = EntityID.FromString(parts[1]), Pos = WorldCoordinate.FromString(parts[2]), CustomData = parts[3] }, null);
        }

        public static AbstractPhysicalObject Spawn(World world, MultiplayerUnlocks.SandboxUnlockID unlockID, WorldCoordinate pos, EntityID id) {
            foreach (Fisob fisob in Fisobs.Values) {
                SandboxUnlock unlock = fisob.SandboxUnlocks.Find(u => u.Type == unlockID);
                if (unlock != null) return fisob.Parse(world, new EntitySaveData { ID = id, Pos = pos, CustomData = "" }, unlock);
            }
            return null;
        }

        public static ItemProperties PropertiesOf(PhysicalObject obj) =>
            Fisobs.TryGetValue(obj.abstractPhysicalObject.type.value, out Fisob fisob) ? fisob.Properties(obj) : null;

        /// <summary>
        /// Joins type, ID, position and custom data with '|'. The game's own save strings begin
        /// with the ID and separate fields with "&lt;oA&gt;", so lines in that form do not parse
        /// here.
        /// </summary>
        public static string SaveToString(this AbstractPhysicalObject apo, string customData) =>
            $"{apo.type.value}|{apo.ID}|{apo.pos}|{customData}";
    }

    public struct EntitySaveData {
        public EntityID ID;
        public WorldCoordinate Pos;
        public string CustomData;
    }

    public abstract class Icon { }

    public class SimpleIcon : Icon {
        public readonly string SpriteName;
        public readonly Color SpriteColor;

        public SimpleIcon(string spriteName, Color spriteColor) {
            SpriteName = spriteName;
            SpriteColor = spriteColor;
        }
    }
}

namespace Fisobs.Items {
    public abstract class Fisob {
        public readonly AbstractPhysicalObject.AbstractObjectType Type;
        public readonly List<SandboxUnlock> SandboxUnlocks = new List<SandboxUnlock>();
        public Core.Icon Icon;
        public SandboxPerformanceCost SandboxPerformanceCost;

        protected Fisob(AbstractPhysicalObject.AbstractObjectType type) { Type = type; }

        protected void RegisterUnlock(MultiplayerUnlocks.SandboxUnlockID type, MultiplayerUnlocks.SandboxUnlockID parent, int data) {
            SandboxUnlocks.Add(new SandboxUnlock(type, parent, data));
        }

        public abstract AbstractPhysicalObject Parse(World world, Core.EntitySaveData saveData, SandboxUnlock unlock);

        public virtual ItemProperties Properties(PhysicalObject forObject) => null;
    }
}

namespace Fisobs.Properties {
    public abstract class ItemProperties {
        public virtual void Grabability(Player player, ref Player.ObjectGrabability grabability) { }
        public virtual void Throwable(Player player, ref bool throwable) { }
        public virtual void ScavCollectScore(Scavenger scav, ref int score) { }
        public virtual void ScavWeaponPickupScore(Scavenger scav, ref int score) { }
        public virtual void ScavWeaponUseScore(Scavenger scav, ref int score) { }
        public virtual void LethalWeapon(Scavenger scav, ref bool isLethal) { }
    }
}

namespace Fisobs.Sandbox {
    public class SandboxUnlock {
        public readonly MultiplayerUnlocks.SandboxUnlockID Type, Parent;
        public readonly int Data;

        public SandboxUnlock(MultiplayerUnlocks.SandboxUnlockID type, MultiplayerUnlocks.SandboxUnlockID parent, int data) {
            Type = type;
            Parent = parent;
            Data = data;
        }
    }

    public class SandboxPerformanceCost {
        public readonly float Linear, Exponential;

        public SandboxPerformanceCost(float linear, float exponential) {
            Linear = linear;
            Exponential = exponential;
        }
    }
}
