/*
 * Another marker subclass of BattleStartParams with no members of its own.
 */
namespace BattleGenerator
{
    public class BattleSPDeathMatch : BattleStartParams
    {
    }
}
