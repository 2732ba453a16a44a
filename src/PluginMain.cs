/*
 * On enable, registers the tranq spear with Fisobs and hooks two scavenger abstract AI methods so
 * that scavengers can come to hold tranq spears. Regearing in a den may attach one to the
 * scavenger before the original regear runs. Trading may hand one out in place of the item the
 * original method would return.
 */
using BepInEx;
using Fisobs.Core;
using System.Security.Permissions;

namespace Tranqspears {
    [BepInPlugin(modID, pluginName, version)]
    public class PluginMain : BaseUnityPlugin {
        public const string modID = "mod.bralavo.tranqspears", pluginName = "Tranquilizer Spears", version = "1.0";

        void OnEnable() {
            Content.Register(new TranqSpearFisob());
            On.ScavengerAbstractAI.TradeItem += ScavengerAbstractAIOnTradeItem;
            On.ScavengerAbstractAI.ReGearInDen += ScavengerAbstractAIOnReGearInDen;
        }

        private void ScavengerAbstractAIOnReGearInDen(On.ScavengerAbstractAI.orig_ReGearInDen orig, ScavengerAbstractAI self)
        {
            // Applies on 10% of regears, and always for squads protecting a creature or guarding
            // an outpost.
            if (UnityEngine.Random.value < 0.1f || self.squad?.missionType == ScavengerAbstractAI.ScavengerSquad.MissionID.ProtectCreature || self.squad?.missionType == ScavengerAbstractAI.ScavengerSquad.MissionID.GuardOutpost) {
                TranqSpearAbstract tranqSpear = new TranqSpearAbstract(self.world, null, self.parent.pos, self.world.game.GetNewID());
                self.world.GetAbstractRoom(self.parent.pos).AddEntity(tranqSpear);
                // Random.Range with ints excludes the upper bound, so the third argument is 2 or
                // 3.
                new AbstractPhysicalObject.CreatureGripStick(self.parent, tranqSpear, UnityEngine.Random.Range(2, 4), true);
            }
            orig.Invoke(self);
        }

        private AbstractPhysicalObject ScavengerAbstractAIOnTradeItem(On.ScavengerAbstractAI.orig_TradeItem orig, ScavengerAbstractAI self, bool main)
        {
            // The second roll runs only when the first fails, so in region "HP" the chance is 0.3
            // + 0.7 × 0.8 = 0.86.
            if (UnityEngine.Random.value < 0.3f || (self.world.region.name == "HP" && UnityEngine.Random.value < 0.8f)) {
                return new TranqSpearAbstract(self.world, null, self.parent.pos, self.world.game.GetNewID());
            }
            return orig.Invoke(self, main);
        }
    }
}
