/*
 * Base for battle start parameters; it carries the handler that applies the battle's result.
 */
using GameToBattlesAdapter;

namespace BattleGenerator
{
    public abstract class BattleStartParams
    {
        public BattleResultHandler ResultHandler { get; set; }
    }
}
