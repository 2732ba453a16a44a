/*
 * Abstract tranq spear holding juice, which is set to 1 when created; realizing it builds a
 * TranqSpear on this data, and saving writes juice as invariant-culture text that Parse reads
 * back.
 */
using System.Globalization;
using Fisobs.Core;

namespace Tranqspears;

public class TranqSpearAbstract : AbstractSpear
{
    public float juice;
    public TranqSpearAbstract(World world, Spear realizedObject, WorldCoordinate pos, EntityID ID) : base(world, realizedObject, pos, ID, false)
    {
        type = Enums.TranqSpear;
        juice = 1f;
    }

    public override void Realize()
    {
        base.Realize();
        realizedObject = new TranqSpear(this);
    }

    public override string ToString() => this.SaveToString(juice.ToString(CultureInfo.InvariantCulture));
}
