/*
 * Tracks one battle at a time in static state. StartBattle stores the parameters, zeroes the kill
 * count and listens for HumanAdapter kill events, and each kill by the player raises the count
 * before checking for victory. Finish stops listening, keeps the result in LastResult, lets the
 * ResultHandler apply it and then raises OnFinish. Here only CheckWin creates results, and always
 * as a win.
 */
using System;
using AdapterRPGtoTPC;
using DZ_RPG_Engine;

namespace BattleGenerator
{
    public static class StaticBattleGenerator
    {
        public static Action<BattleResult> OnFinish;

        public static BattleStartParams CurrentBattleParams { get; private set; }
        public static int CurrentFragsCount { get; private set; }
        public static BattleResult LastResult { get; private set; }

        public static void StartBattle(BattleStartParams startParams)
        {
            CurrentBattleParams = startParams;
            CurrentFragsCount = 0;
            // Removing first stops a repeated StartBattle from subscribing twice, which would
            // count every kill twice.
            HumanAdapter.OnKillingHum -= OnKillingHum;
            HumanAdapter.OnKillingHum += OnKillingHum;
        }

        public static void Finish(BattleResult result)
        {
            HumanAdapter.OnKillingHum -= OnKillingHum;
            LastResult = result;
            if (result.StartParams != null && result.StartParams.ResultHandler != null)
                result.StartParams.ResultHandler.Apply(result);
            OnFinish?.Invoke(result);
        }

        private static void OnKillingHum(HumanCharacter killer, HumanCharacter killed)
        {
            if (killer != null && killer.ControlledByPlayer)
                CurrentFragsCount++;
            CheckWin();
        }

        // Бой выигран, когда жив игрок и не осталось живых персонажей чужих фракций.
        public static void CheckWin()
        {
            HumanCharacter player = null;
            foreach (var rpgGO in RPGGOTransformsManager.GetAllRPG())
            {
                var human = rpgGO as HumanCharacter;
                if (human != null && human.ControlledByPlayer)
                    player = human;
            }
            if (player == null || player.CurrentHealth <= 0)
                return;

            foreach (var rpgGO in RPGGOTransformsManager.GetAllRPG())
            {
                var human = rpgGO as HumanCharacter;
                // Factions are compared as whole values, so masks 1 and 3 are enemies. Any living
                // enemy anywhere keeps the battle going.
                if (human != null && human.FractionMask != player.FractionMask && human.CurrentHealth > 0)
                    return;
            }
            Finish(new BattleResult(CurrentBattleParams, true, CurrentFragsCount));
        }
    }
}
