/*
 * Tests the saved-game layer: each test gets the shared game from GameData.GetGameData, changes
 * it, and then either checks the result in memory or saves and unloads it so that the next
 * GetGameData call rebuilds it from the file. Covered are purchase packs, dated gold rewards,
 * carry slots and endurance. The save file under Application.persistentDataPath, PlayerPrefs,
 * NotifyController.Scheduled and the static OnGoldChanged hook are all shared state, so within a
 * test the order Save, Unload, GetGameData decides what gets read back. Engine.Step advances
 * frames and Engine.Errors is expected to stay empty.
 */
using System;
using System.IO;
using DZ_RPG_Engine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SavedGameTests : GameTest
    {
        /// <summary>
        /// Save path that GetGameData reads and Save writes; the tests empty it, fill it with junk
        /// or link it elsewhere to make reading or writing fail.
        /// </summary>
        static string SaveFile => Path.Combine(Application.persistentDataPath, "gladiatorSaveFile_ver03.bin");

        /// <summary>
        /// Requires exactly one carried object, held in the HandRight slot and of type Weapon;
        /// Assert.Single and Assert.IsType throw otherwise, so callers either get the typed weapon
        /// or the test fails.
        /// </summary>
        static Weapon CarriedWeapon(GameData game)
        {
            var carried = Assert.Single(game.MainCharacter.ClosedOnHuman.AllCarringObjects);
            Assert.Equal(CarringType.HandRight, carried.UsedClosingType);
            return Assert.IsType<Weapon>(carried.CarredRPGGameObject);
        }

        [Fact]
        public void NewGameSavedUnloadedAndLoadedKeepsItsState()
        {
            // A new game starts player-controlled with a weapon of appearance 3; gold, progress
            // and one cloth purchase are then changed so the reload can be compared against them.
            var game = GameData.GetGameData();
            Assert.True(game.MainCharacter.ControlledByPlayer);
            Assert.Equal(3, CarriedWeapon(game).Appearance);
            game.CurrentGold = 250;
            game.CurrentProgress = 4;
            game.AddPurchasedItem(RPGObjectsAsset.Instance.GetCloth(0));
            game.Save();
            // Unload drops the cached game, so the next GetGameData has to build a new instance
            // from the file that Save has just written.
            GameData.Unload();

            var loaded = GameData.GetGameData();
            Assert.NotSame(game, loaded);
            Assert.True(loaded.MainCharacter.ControlledByPlayer);
            Assert.Equal(250, loaded.CurrentGold);
            Assert.Equal(4, loaded.CurrentProgress);
            // Two purchases are expected, the cloth bought above and the starting weapon; the
            // weapon is element 0 and the very object the loaded character holds, so the load
            // restores shared references between the purchase list and the carry slots.
            Assert.Equal(2, loaded.GetPurchasedItems().Length);
            var weapon = CarriedWeapon(loaded);
            Assert.Same(loaded.GetPurchasedItems()[0], weapon);
            Assert.Same(loaded.MainCharacter, weapon.CarredBy);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>
        /// Each case gives a pack id, the stat bonus, the gold total after buying and the gold per
        /// daily reward; for the low pack strength and health go from 10 to 15 and endurance from
        /// 80 to 85.
        /// </summary>
        [Theory]
        [InlineData("com.lornemex.gwf.start.pack.low", 5, 3500, 500)]
        [InlineData("com.lornemex.gwf.start.pack.medium", 10, 11000, 800)]
        public void StartPackGivesStatsItemsGoldRewardsAndANotification(string id, int stat, int gold, int daily)
        {
            var game = GameData.GetGameData();
            // Scheduled is static and may still hold entries from earlier work, so it is cleared
            // before the purchase that should add exactly one notification.
            NotifyController.Scheduled.Clear();
            game.AddComplitedNonConsameblePurchase(id);

            Assert.Equal(10 + stat, game.MainCharacter.MaxSterngth);
            Assert.Equal(10 + stat, game.MainCharacter.MaxHealth);
            Assert.Equal(80 + stat, game.MainCharacter.MaxEndurence);
            Assert.Equal(6, game.GetPurchasedItems().Length);
            Assert.Equal(gold, game.CurrentGold);
            // The pack creates 15 daily rewards, the first one dated tomorrow.
            Assert.Equal(15, game.RewardsByDates.Count);
            Assert.All(game.RewardsByDates, r => Assert.Equal(daily, r.Gold));
            Assert.Equal(DateTime.Today.AddDays(1), game.RewardsByDates[0].Date);
            Assert.Single(NotifyController.Scheduled);

            // Starting at -1 makes a missing OnGoldChanged call show up as a mismatch.
            int raised = -1;
            GameData.OnGoldChanged = g => raised = g;
            // Two rewards are back-dated, by two days and by one minute, so exactly these two are
            // due; paying them removes them (15 down to 13) and raises OnGoldChanged with the new
            // total, for the low pack 3500 + 2 * 500 = 4500.
            game.RewardsByDates[0] = new GameData.GoldRewardByDate(daily, DateTime.Now.AddDays(-2), id);
            game.RewardsByDates[1] = new GameData.GoldRewardByDate(daily, DateTime.Now.AddMinutes(-1), id);
            Assert.Equal(2, game.TryExecuteRewardsOnCurrentDate().Length);
            // The hook is static, so it is reset before other tests run.
            GameData.OnGoldChanged = null;
            Assert.Equal(gold + 2 * daily, game.CurrentGold);
            Assert.Equal(gold + 2 * daily, raised);
            Assert.Equal(13, game.RewardsByDates.Count);
            // A second call finds nothing due, so rewards that were paid are not paid again.
            Assert.Empty(game.TryExecuteRewardsOnCurrentDate());
        }

        [Fact]
        public void SerialTestUnloadsTheGameWhenDestroyed()
        {
            var game = GameData.GetGameData();
            // The SerialTest object is stepped once so it starts, then destroyed; after the next
            // step GetGameData returns a different instance, showing that destroying it unloaded
            // the cached game.
            var go = new GameObject("SerialTest", typeof(SerialTest));
            Engine.Step();
            UnityEngine.Object.Destroy(go);
            Engine.Step();
            Assert.NotSame(game, GameData.GetGameData());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void EmptyFileGivesANewGameBrokenOneAlsoTheErrorDialogAndASavedFileAndAFullDiskKeepsTheGame()
        {
            // An empty file is read as no save at all: a new game with zero gold and no error
            // dialog.
            File.WriteAllBytes(SaveFile, new byte[0]);
            Assert.Equal(0, GameData.GetGameData().CurrentGold);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MessagesManager>());
            GameData.Unload();

            // Unreadable contents still give a usable new game whose weapon is held by its
            // character, but they also open the MessagesManager dialog with the read/write error
            // text.
            File.WriteAllText(SaveFile, "not a saved game");
            var game = GameData.GetGameData();
            Assert.Same(game.MainCharacter, CarriedWeapon(game).CarredBy);
            var dialog = UnityEngine.Object.FindObjectOfType<MessagesManager>();
            Assert.Equal("The saved game could not be read or written.",
                dialog.transform.Find("Text").GetComponent<Text>().text);
            // Clicking confirm and stepping one frame closes the dialog.
            dialog.transform.Find("ConfirmButton").GetComponent<Button>().OnPointerClick(null);
            Engine.Step();
            Assert.Null(UnityEngine.Object.FindObjectOfType<MessagesManager>());

            // After the broken file, an unload and reload gives the starting weapon again and no
            // dialog.
            GameData.Unload();
            var kept = GameData.GetGameData();
            Assert.Equal(3, CarriedWeapon(kept).Appearance);
            Assert.Null(UnityEngine.Object.FindObjectOfType<MessagesManager>());

            // A full disk: the game in play stays and the dialog tells of it.
            kept.AddComplitedNonConsameblePurchase("com.lornemex.gwf.start.pack.low"); // more than the write buffer
            File.Delete(SaveFile);
            // On Linux, writes to /dev/full fail with a no-space error, so Save cannot complete
            // through this link.
            File.CreateSymbolicLink(SaveFile, "/dev/full");
            try { kept.Save(); } catch (IOException) { } // the buffered rest fails again as the file closes
            // The failed save leaves the game in play as the cached instance, still holding the
            // 3500 gold from the pack, and the dialog is open again.
            Assert.Same(kept, GameData.GetGameData());
            Assert.Equal(3500, kept.CurrentGold);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MessagesManager>());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LegacyPlayerPrefsAreMigratedAndDeletedOnLoad()
        {
            // A save file has to exist so that the reload below takes the load path, where the
            // legacy PlayerPrefs keys are read.
            GameData.GetGameData().Save();
            GameData.Unload();
            PlayerPrefs.SetInt("afterStoryCurrentBattle", 2);
            PlayerPrefs.SetInt("afterStoryCurrentBattlesCount", 30);
            PlayerPrefs.SetInt("IsTutorialStarted", 3);
            var game = GameData.GetGameData();
            // The stored battle 2 and battles count 30 are expected to become an after-story
            // progress of 47, the tutorial value 3 is carried over, and all three keys are
            // deleted.
            Assert.Equal(2 + 25 + 20, game.AfterStoryProgress);
            Assert.Equal(3, game.TutorialProgress);
            Assert.False(PlayerPrefs.HasKey("afterStoryCurrentBattle"));
            Assert.False(PlayerPrefs.HasKey("afterStoryCurrentBattlesCount"));
            Assert.False(PlayerPrefs.HasKey("IsTutorialStarted"));
        }

        [Fact]
        public void SamePackTwiceChangesNothing()
        {
            var game = GameData.GetGameData();
            game.AddComplitedNonConsameblePurchase("com.lornemex.gwf.start.pack.low");
            NotifyController.Scheduled.Clear();
            // Buying the same pack a second time changes nothing: gold, maximum strength, items
            // and reward count stay as after the first purchase, and no notification is scheduled.
            game.AddComplitedNonConsameblePurchase("com.lornemex.gwf.start.pack.low");
            Assert.Equal(3500, game.CurrentGold);
            Assert.Equal(15, game.MainCharacter.MaxSterngth);
            Assert.Equal(6, game.GetPurchasedItems().Length);
            Assert.Equal(15, game.RewardsByDates.Count);
            Assert.Empty(NotifyController.Scheduled);
        }

        [Fact]
        public void CarrySlotsRefuseTakenAndCompetingSlotsKeepMovedHoldsAndClearDropped()
        {
            // A bare character that is not tied to the saved game; slots is its set of carry
            // slots.
            var human = new HumanCharacter(Vector3.zero, Quaternion.identity, 0, 10, 80);
            var slots = human.ClosedOnHuman;
            var sword = RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.oneHand);
            var axe = RPGObjectsAsset.Instance.GetWeapon(1, WeaponType.oneHand);
            var spear = RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.twoHand);
            // The slot none and a null object are refused; carrying the same sword in the same
            // slot twice succeeds without adding a second entry.
            Assert.False(slots.TryCarryObject(CarringType.none, sword));
            Assert.False(slots.TryCarryObject(CarringType.inRightHand, null));
            Assert.True(slots.TryCarryObject(CarringType.inRightHand, sword));
            Assert.True(slots.TryCarryObject(CarringType.inRightHand, sword));
            Assert.Single(slots.AllCarringObjects);
            // With the right hand taken, another weapon is refused there and the two-hand slot is
            // refused too; a refused object stays carried by nobody.
            Assert.False(slots.TryCarryObject(CarringType.inRightHand, axe));
            Assert.False(slots.TryCarryObject(CarringType.inBothHands, spear));
            Assert.True(slots.TryCarryObject(CarringType.inLeftHand, axe));
            Assert.Null(spear.CarredBy);

            // After the sword is also put on the right belt, one Breake leaves it carried with the
            // belt entry at index 1, and a second Breake releases it so that only the axe remains.
            Assert.True(slots.TryCarryObject(CarringType.onRightBelt, sword));
            slots.Breake(sword);
            Assert.Same(human, sword.CarredBy);
            Assert.Equal(CarringType.onRightBelt, slots.AllCarringObjects[1].UsedClosingType);
            slots.Breake(sword);
            Assert.Null(sword.CarredBy);
            Assert.Single(slots.AllCarringObjects);
        }

        [Fact]
        public void EnduranceRegeneratesTenPercentASecondUpToItsMaximum()
        {
            // Maximum endurance is 80, so ten percent a second is 8; Update(2) from zero gives 16
            // (compared to three decimals), and a long update stops at 80.
            var human = GameData.GetGameData().MainCharacter;
            human.CurrentEndurence = 0;
            human.Update(2);
            Assert.Equal(16, human.CurrentEndurence, 3);
            human.Update(100);
            Assert.Equal(80, human.CurrentEndurence);
        }
    }
}
