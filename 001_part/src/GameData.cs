/*
 * Holds the player's persistent state (main character, owned items, tutorial, story and
 * after-story progress, gold, applied one-time purchases and dated gold rewards) and keeps one
 * cached instance that GetGameData loads lazily from a binary file under the persistent data path.
 * GetGameData builds a fresh object when the file is missing, empty or unreadable. Otherwise it
 * deserializes the file. In either case it then repairs links and lists and folds in progress
 * values left in PlayerPrefs. Save writes the whole object back, and Unload drops the cache so the
 * next GetGameData rereads disk. Gold and progress changes are announced through static events,
 * which static fields keep out of the saved data.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DZ_RPG_Engine;
using GameToBattlesAdapter;
using UnityEngine;
using System;

/// <summary>
/// The attribute lets BinaryFormatter write every instance field, including the character and item
/// graphs, so each type they reference must be serializable too.
/// </summary>
[Serializable]
public class GameData
{
    private List<RPGGameObject> _purchasedItems = new List<RPGGameObject>();
    private HumanCharacter _mainCharacter;

    /// <summary>
    /// Starts at -1; the PlayerPrefs import in GetGameData only ever raises it.
    /// </summary>
    private int _afterStoryProgress = -1;
    private int _tutorialProgress;
    private int _currentProgress;

    private int _currentGold;
    public static Action<int> OnGoldChanged;
    public static Action OnSaved;

    /// <summary>
    /// Ids of one-time purchases already applied; AddComplitedNonConsameblePurchase checks this
    /// list to skip repeats.
    /// </summary>
    private List<string> _complitedNonConcumeblePurchases = new List<string>();
    private List<GoldRewardByDate> _rewardsByDates = new List<GoldRewardByDate>();

    /// <summary>
    /// A gold grant that becomes payable once the clock passes Date; ID holds the purchase id that
    /// created it.
    /// </summary>
    [Serializable]
    public struct GoldRewardByDate
    {
        private int _gold;
        private DateTime _date;
        private string _id;

        public GoldRewardByDate(int gold, DateTime date, string id = "")
        {
            _gold = gold;
            _date = date;
            _id = id;
        }

        public int Gold
        { get { return _gold; } }

        public DateTime Date
        { get { return _date; } }

        public string ID
        { get { return _id; } }
    }

    /// <summary>
    /// Starting state for a new save: a player-controlled character and one primary weapon, which
    /// is both added to the owned items and put in the right hand. Deserialization does not run
    /// this constructor, and being protected it is reached only through GetGameData.
    /// </summary>
    protected GameData()
    {
        _mainCharacter = new HumanCharacter(Vector3.zero, default(Quaternion), 3, 10, 80);
        _mainCharacter.ControlledByPlayer = true;

        var item = RPGObjectsAsset.Instance.GetWeapon(3, WeaponType.Primart);
        AddPurchasedItem(item);
        _mainCharacter.ClosedOnHuman.TryCarryObject(CarringType.HandRight, item);
    }

    public HumanCharacter MainCharacter => _mainCharacter;

    public void AddPurchasedItem(RPGGameObject rpgGameObject)
    {
        _purchasedItems.Add(rpgGameObject);
    }

    public RPGGameObject[] GetPurchasedItems()
    {
        // Returns a copy, so callers can't change the owned list through the array.
        return _purchasedItems.ToArray();
    }

    public void ClearPuchasedItems()
    {
        _purchasedItems.Clear();
    }

    public int TutorialProgress
    {
        get => _tutorialProgress;
        set => _tutorialProgress = value;
    }

    public int AfterStoryProgress
    {
        get => _afterStoryProgress;
        set => _afterStoryProgress = value;
    }

    public int CurrentProgress
    {
        get => _currentProgress;
        set
        {
            // Progress is kept in 0..30 and the event gets the clamped value. Example: setting 35
            // stores 30, and if progress was already 30 no event is raised.
            value = Mathf.Clamp(value, 0, 30);
            if (_currentProgress != value)
                OnRaitingChanged?.Invoke(value);

            _currentProgress = value;
        }
    }

    public int CurrentGold
    {
        get => _currentGold;
        set
        {
            // OnGoldChanged fires only when the value actually differs.
            if (_currentGold != value)
            {
                _currentGold = value;
                OnGoldChanged?.Invoke(value);
            }

            _currentGold = value;
        }
    }

    public List<string> ComplitedNonConcumeblePurchases { get => _complitedNonConcumeblePurchases; set => _complitedNonConcumeblePurchases = value; }
    public List<GoldRewardByDate> RewardsByDates { get => _rewardsByDates; set => _rewardsByDates = value; }

    /// <summary>
    /// Вызов этого метода добавит золото всех наступивших Rewards
    /// в общий баланс.
    /// Исполнятся все, у которых дата меньше текущей,
    /// и удалятся из листа.
    /// </summary>
    public GoldRewardByDate[] TryExecuteRewardsOnCurrentDate()
    {
        var complitedRewards = new List<GoldRewardByDate>();

        for (int i = 0; i < _rewardsByDates.Count; i++)
        {
            if (DateTime.Now > _rewardsByDates[i].Date)
            {
                // Goes through the property, so OnGoldChanged fires once per paid reward.
                CurrentGold += _rewardsByDates[i].Gold;
                complitedRewards.Add(_rewardsByDates[i]);
                // RemoveAt shifts later items down by one; stepping i back makes the next pass
                // check the item that moved into slot i.
                _rewardsByDates.RemoveAt(i);
                i--;
            }
        }
     
        // Reschedules the notification from the rewards that remain.
        InAppNotificationCheck();

        return complitedRewards.ToArray();
    }

    public void AddComplitedNonConsameblePurchase(string id)
    {
        // Each purchase id is applied at most once; repeats return here.
        if (_complitedNonConcumeblePurchases.Contains(id))
            return;

        // Midnight of today, so the first daily reward falls at the start of tomorrow.
        var dateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

        switch (id)
        {
            case "com.lornemex.gwf.start.pack.low":
                // Stats, items and gold go through the cached instance from GetGameData, while the
                // dated rewards and the recorded id go into this object's own lists.
                GetGameData().MainCharacter.MaxSterngth += 5;
                GetGameData().MainCharacter.MaxHealth += 5;
                GetGameData().MainCharacter.MaxEndurence += 5;
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(4, WeaponType.Primart));
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(7, WeaponType.Primart));
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(1, WeaponType.Secondary));
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.Throwing));
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetCloth(0));
                GetGameData().CurrentGold += 3500;

                // Fifteen rewards at midnight of days 1 to 15 after today, 500 each: 7500 gold on
                // top of the 3500 paid now.
                for (int i = 0; i < 15; i++)
                {
                    dateTime = dateTime.AddDays(1);
                    _rewardsByDates.Add(new GoldRewardByDate(500, dateTime, id));
                }

                break;

            case "com.lornemex.gwf.start.pack.medium":
                GetGameData().MainCharacter.MaxSterngth += 10;
                GetGameData().MainCharacter.MaxHealth += 10;
                GetGameData().MainCharacter.MaxEndurence += 10;
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(4, WeaponType.Primart));
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(7, WeaponType.Primart));
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(1, WeaponType.Secondary));
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.Throwing));
                GetGameData().AddPurchasedItem(RPGObjectsAsset.Instance.GetCloth(0));
                GetGameData().CurrentGold += 11000;

                // Same schedule at 800 a day: 12000 over fifteen days after the 11000 paid now.
                for (int i = 0; i < 15; i++)
                {
                    dateTime = dateTime.AddDays(1);
                    _rewardsByDates.Add(new GoldRewardByDate(800, dateTime, id));
                }

                break;

            // Unknown ids grant nothing but are still recorded below.
            default:
                break;
        }

        InAppNotificationCheck();

        _complitedNonConcumeblePurchases.Add(id);
    }

    private void InAppNotificationCheck()
    {
        if (_rewardsByDates.Count > 0)
        {
            // Uses the first reward in list order. Example: one due in 10 hours (36000 s) while
            // the local hour is 14 gives 36000 + 14 * 3600 = 86400.
            TimeSpan timeCount = _rewardsByDates[0].Date - DateTime.Now;
            int notifyTime = (int)timeCount.TotalSeconds + (DateTime.Now.Hour * 3600);
            NotifyController.SetNotificationStatic(NotificationType.adsInApp, notifyTime);
        }
    }

    private const string _saveFileName = "gladiatorSaveFile_ver03.bin";
    public void Save()
    {
        IFormatter formatter = new BinaryFormatter();

        // FileMode.Create truncates any earlier save before writing.
        using (Stream stream = new FileStream(Path.Combine(Application.persistentDataPath, _saveFileName), FileMode.Create, FileAccess.Write, FileShare.Read))
        {
            try
            {
                formatter.Serialize(stream, this);
            }
            catch (System.Exception e)
            {
                // Known serialization and I/O failures only show a localized error dialog;
                // anything else is rethrown.
                if (e is SerializationException || e is EndOfStreamException || e is IOException)
                {
                    MessagesManager.ShowDialog(string.Empty, XLocalization.Get("errorSavingMessage"));
                }
                else
                    throw;
            }
        }

        // Raised after a handled failure too, since the catch does not return.
        OnSaved?.Invoke();
    }

    private static GameData _instance;
    /// <summary>
    /// The repairs and PlayerPrefs imports below run only on the first call after start-up or
    /// Unload; later calls return the cache at once.
    /// </summary>
    public static GameData GetGameData()
    {
        if (_instance != null)
            return _instance;

        if (!File.Exists(Path.Combine(Application.persistentDataPath, _saveFileName)))
        {
            _instance = new GameData();
        }
        else
        {
            // A zero-length file can't be deserialized, so it is deleted and replaced by a fresh
            // state.
            if (File.ReadAllBytes(Path.Combine(Application.persistentDataPath, _saveFileName)).Length == 0)
            {
                File.Delete(Path.Combine(Application.persistentDataPath, _saveFileName));
                _instance = new GameData();
            }
        }

        // Holds a value here only when a fresh state was just created, which skips
        // deserialization.
        if (_instance != null)
            return _instance;

        IFormatter formatter = new BinaryFormatter();

        using (Stream stream = new FileStream(Path.Combine(Application.persistentDataPath, _saveFileName), FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            try
            {
                _instance = formatter.Deserialize(stream) as GameData;
            }
            catch (System.Exception e)
            {
                if (e is SerializationException || e is EndOfStreamException || e is IOException)
                {
                    // Closed before Save because this handle shares only reading, and Save opens
                    // the same path for writing.
                    stream.Close();
                    _instance = new GameData();

                    MessagesManager.ShowDialog(string.Empty, XLocalization.Get("errorSavingMessage"));

                    // Overwrites the unreadable file with the fresh state.
                    _instance.Save();
                }
                else
                    throw;
            }
        }

        // Points each carried object's CarredBy back at the main character; this runs for fresh
        // and loaded states alike.
        foreach (var item in _instance._mainCharacter.ClosedOnHuman.AllCarringObjects)
        {
            item.CarredRPGGameObject.CarredBy = _instance._mainCharacter;
        }

        // Deserialization doesn't run field initializers, so a file without these fields leaves
        // them null.
        if (_instance._complitedNonConcumeblePurchases == null)
            _instance._complitedNonConcumeblePurchases = new List<string>();

        if (_instance._rewardsByDates == null)
            _instance._rewardsByDates = new List<GoldRewardByDate>();

        // Imports after-story progress from PlayerPrefs; the keys are deleted, so this happens
        // only the first time they are found.
        if (PlayerPrefs.HasKey("afterStoryCurrentBattle") && PlayerPrefs.HasKey("afterStoryCurrentBattlesCount"))
        {
            var battle = PlayerPrefs.GetInt("afterStoryCurrentBattle");
            var battlesCount = PlayerPrefs.GetInt("afterStoryCurrentBattlesCount");

            PlayerPrefs.DeleteKey("afterStoryCurrentBattle");
            PlayerPrefs.DeleteKey("afterStoryCurrentBattlesCount");

            var progress = battle;
            // Each step takes 5 off the count and adds what remains. Example: battle 2 with count
            // 30 gives 2 + 25 + 20 = 47; a count of 20 or less leaves progress equal to battle.
            while (battlesCount > 20)
            {
                battlesCount -= 5;
                progress += battlesCount;
            }

            if (progress > 0)
            {
                // Never lowers progress already in the save.
                if (progress > _instance._afterStoryProgress)
                    _instance._afterStoryProgress = progress;
            }
        }

        if (PlayerPrefs.HasKey("IsTutorialStarted"))
        {
            var progress = PlayerPrefs.GetInt("IsTutorialStarted");

            PlayerPrefs.DeleteKey("IsTutorialStarted");

            // Replaces the saved tutorial progress only when positive; the key is deleted either
            // way.
            if (progress > 0)
                _instance._tutorialProgress = progress;
        }

        return _instance;
    }

    public static void Unload()
    {
        // The next GetGameData call reloads from disk.
        _instance = null;
    }

    /// <summary>
    /// Raised by the CurrentProgress setter with the clamped value when it changes.
    /// </summary>
    public static Action<int> OnRaitingChanged = null;
}
