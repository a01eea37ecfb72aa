/*
 * Immutable record of a finished battle: the parameters it started with, whether the player
 * survived, and how many kills the player made.
 */
namespace BattleGenerator
{
    public class BattleResult
    {
        public BattleResult(BattleStartParams startParams, bool isPlayerAlive, int fragsCount)
        {
            StartParams = startParams;
            IsPlayerAlive = isPlayerAlive;
            FragsCount = fragsCount;
        }

        public BattleStartParams StartParams { get; private set; }
        public bool IsPlayerAlive { get; private set; }
        public int FragsCount { get; private set; }
    }
}
