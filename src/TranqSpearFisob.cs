/*
 * Describes the tranq spear item to Fisobs: its sandbox icon, its performance cost, an unlock
 * registered with FireSpear as parent, and how saved entity data becomes an abstract spear again.
 * Parse restores juice from the custom data that TranqSpearAbstract.ToString writes.
 * TranqSpearProperties makes the spear a big one-hand item that is throwable and lethal, and sets
 * the scores scavengers use to collect it, pick it up and use it.
 */
using System.Globalization;
using Fisobs.Core;
using Fisobs.Items;
using Fisobs.Properties;
using Fisobs.Sandbox;
using UnityEngine;

namespace Tranqspears;

public class TranqSpearFisob : Fisob
{
    public TranqSpearFisob() : base(Enums.TranqSpear)
    {
        Icon = new SimpleIcon("Symbol_Spear", new Color(0.34375f, 0.29296875f, 0.25f));
        SandboxPerformanceCost = new SandboxPerformanceCost(0.1f, 0f);
        RegisterUnlock(Enums.TranqSpearUnlock, MultiplayerUnlocks.SandboxUnlockID.FireSpear, 0);
    }
    public override AbstractPhysicalObject Parse(World world, EntitySaveData entitySaveData, SandboxUnlock unlock)
    {
        TranqSpearAbstract tranqSpear = new TranqSpearAbstract(world, null, entitySaveData.Pos, entitySaveData.ID);
        // Empty custom data means a full spear; the text is parsed with the invariant culture, the
        // same one used when it was written.
        tranqSpear.juice = entitySaveData.CustomData != string.Empty ? float.Parse(entitySaveData.CustomData, CultureInfo.InvariantCulture) : 1f;
        return tranqSpear;
    }

    /// <summary>
    /// One properties instance is returned for every spear, so it holds no per-spear state.
    /// </summary>
    private static readonly TranqSpearProperties properties = new TranqSpearProperties();

    public override ItemProperties Properties(PhysicalObject forObject)
    {
        return properties;
    }
}

public class TranqSpearProperties : ItemProperties
{
    public override void Grabability(Player player, ref Player.ObjectGrabability grabability)
    {
        grabability = Player.ObjectGrabability.BigOneHand;
    }
    public override void Throwable(Player player, ref bool throwable)
    {
        throwable = true;
    }
    public override void ScavCollectScore(Scavenger scav, ref int score)
    {
        score = 4;
    }
    public override void ScavWeaponPickupScore(Scavenger scav, ref int score)
    {
        score = 4;
    }
    public override void ScavWeaponUseScore(Scavenger scav, ref int score)
    {
        // The use score is 4 when the scavenger's first grasp holds a tranq spear with more than
        // 0.2 juice, 7 when its most threatening creature is a spitter spider, and otherwise 3.
        if (scav.grasps[0]?.grabbed is TranqSpear ts && ts.data.juice > 0.2f)
        {
            score = 4;
        }
        else if (scav.AI.threatTracker.mostThreateningCreature?.representedCreature.realizedCreature?.Template.type == CreatureTemplate.Type.SpitterSpider)
        {
            score = 7;
        }
        else score = 3;
    }

    public override void LethalWeapon(Scavenger scav, ref bool isLethal)
    {
        isLethal = true;
    }
}
