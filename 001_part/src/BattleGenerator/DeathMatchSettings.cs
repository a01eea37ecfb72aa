namespace BattleGenerator
{
    public static class DeathMatchSettings
    {
        // Ставка текущего боя насмерть.
        public static int CurrentBet;
    }
}
