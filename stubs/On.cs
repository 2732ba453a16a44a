// Stand-in for MonoMod's generated On hooks: the game's methods run every hook added to their
// event, the last added first, each handed an orig that reaches the next hook and, last, the
// game's own body. Nothing is patched.
using System;

namespace On {
    public static class ScavengerAbstractAI {
        public delegate AbstractPhysicalObject orig_TradeItem(global::ScavengerAbstractAI self, bool main);
        public delegate AbstractPhysicalObject hook_TradeItem(orig_TradeItem orig, global::ScavengerAbstractAI self, bool main);
        public delegate void orig_ReGearInDen(global::ScavengerAbstractAI self);
        public delegate void hook_ReGearInDen(orig_ReGearInDen orig, global::ScavengerAbstractAI self);

        public static event hook_TradeItem TradeItem;
        public static event hook_ReGearInDen ReGearInDen;

        internal static orig_TradeItem Chain(orig_TradeItem body) {
            foreach (hook_TradeItem hook in TradeItem?.GetInvocationList() ?? new Delegate[0]) {
                orig_TradeItem next = body;
                body = (self, main) => hook(next, self, main);
            }
            return body;
        }

        internal static orig_ReGearInDen Chain(orig_ReGearInDen body) {
            foreach (hook_ReGearInDen hook in ReGearInDen?.GetInvocationList() ?? new Delegate[0]) {
                orig_ReGearInDen next = body;
                body = self => hook(next, self);
            }
            return body;
        }
    }
}
