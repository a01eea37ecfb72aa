/*
 * Win-only reward step: it adds GoldForWin to the saved gold, raises progress to GameProgress and
 * saves. A result with a dead player changes nothing.
 */
using BattleGenerator;

namespace GameToBattlesAdapter
{
    // Переносит итог боя в сохранение.
    public class BattleResultHandler
    {
        public int Difficulty { get; set; }
        // Номер сюжетного боя, 0 для остальных.
        public int GameProgress { get; set; }
        public int GoldForWin { get; set; }

        public void Apply(BattleResult result)
        {
            if (!result.IsPlayerAlive)
                return;

            var gameData = GameData.GetGameData();
            gameData.CurrentGold += GoldForWin;
            // Progress never goes down: winning battle 2 while CurrentProgress is 5 keeps 5.
            if (gameData.CurrentProgress < GameProgress)
                gameData.CurrentProgress = GameProgress;
            gameData.Save();
        }
    }
}
