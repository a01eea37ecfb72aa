/*
 * Marker subclass of BattleStartParams; it adds no members of its own.
 */
namespace BattleGenerator
{
    public class BattleSPCommandMatch : BattleStartParams
    {
    }
}
