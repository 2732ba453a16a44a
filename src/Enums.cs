/*
 * Creates the TranqSpear object type and its sandbox unlock ID, both named "TranqSpear", which the
 * other files use.
 */
namespace Tranqspears {
    public static class Enums {
        public static readonly AbstractPhysicalObject.AbstractObjectType TranqSpear = new AbstractPhysicalObject.AbstractObjectType("TranqSpear", true);

        public static readonly MultiplayerUnlocks.SandboxUnlockID TranqSpearUnlock = new MultiplayerUnlocks.SandboxUnlockID("TranqSpear", true);

    }
}
