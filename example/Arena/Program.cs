// The start: the host's part of the battle scene. As the main menu does, it starts a story battle; as the scene
// does, it places the floor, the spawn points, a few weapons, the camera rig, the HUD and the effects; then it runs
// frames and prints what happens.
using System;
using System.Collections.Generic;
using System.Globalization;
using AdapterRPGtoTPC;
using BattleGenerator;
using DZ_RPG_Engine;
using GameToBattlesAdapter;
using TPC_Controller;
using TPC_Controller.DZInteractiveObject;
using UnityEngine;
using Object = UnityEngine.Object;

static class Program
{
    const string Usage = "usage: Arena [--seconds N] [--seed N] [--allies N] [--enemies N]";
    /// <summary>
    /// Caches labels so each character keeps one number for the whole run.
    /// </summary>
    static readonly Dictionary<HumanCharacter, string> Names = new Dictionary<HumanCharacter, string>();
    /// <summary>
    /// Counter behind the numbers in gladiator labels; it only grows.
    /// </summary>
    static int _gladiators;

    static int Main(string[] args)
    {
        // Default for each accepted flag; values are kept as floats and cast to int where a count
        // or seed is needed.
        var options = new Dictionary<string, float> { { "--seconds", 120 }, { "--seed", 1 }, { "--allies", 0 }, { "--enemies", 3 } };
        for (int i = 0; i < args.Length; i++)
        {
            float value;
            // Rejects an unknown flag, a flag with no value after it, a value that doesn't parse,
            // or a negative value; each prints the usage and exits with 2.
            if (!options.ContainsKey(args[i]) || i + 1 == args.Length
                || !float.TryParse(args[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            options[args[i]] = value;
            // Skips the value just consumed.
            i++;
        }
        // Only log lines starting with Error or Exception are printed, each cut to its first line.
        Engine.Log = line => { if (line.StartsWith("Error") || line.StartsWith("Exception")) Console.WriteLine("  [log] " + line.Split('\n')[0]); };
        // Seeds UnityEngine.Random from --seed, truncated to int.
        UnityEngine.Random.InitState((int)options["--seed"]);

        var gameData = GameData.GetGameData();
        Console.WriteLine("Saved game: gold " + gameData.CurrentGold + ", progress " + gameData.CurrentProgress);
        var handler = new BattleResultHandler { Difficulty = 1, GameProgress = gameData.CurrentProgress + 1, GoldForWin = 100 };
        // Hooked up before StartBattle and the spawning, so events raised by them are not missed.
        Listen();
        StaticBattleGenerator.StartBattle(new BattleSPCommandMatch { ResultHandler = handler });

        new GameObject("FpsWatcher").AddComponent<FpsWatcher>();
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        // A 60 by 60 box one unit thick, centred at y -0.5 so its top face sits at y 0.
        floor.size = new Vector3(60, 1, 60);
        floor.transform.position = new Vector3(0, -0.5f, 0);
        Place<PlayerSpawnPoint>("PlayerSpawnPoint", new Vector3(0, 0, -6), 0, null);
        // The allies point is placed only when allies are asked for.
        if (options["--allies"] > 0)
            Place<SpawnPoint>("AlliesSpawnPoint", new Vector3(-4, 0, -6), 0, "{\"_fraction\":1,\"_count\":" + (int)options["--allies"] + "}");
        // Fraction and count are laid onto the spawn point through JSON; yaw 180 turns it toward
        // the player's point at z -6.
        Place<SpawnPoint>("EnemiesSpawnPoint", new Vector3(0, 0, 8), 180, "{\"_fraction\":2,\"_count\":" + (int)options["--enemies"] + "}");
        // A weapon for each gladiator, and a shield for every second one.
        int gladiators = (int)(options["--allies"] + options["--enemies"]);
        // With 3 gladiators this places 4 items: indices 0 to 2 are weapons, and index 3 is a
        // shield, since 3 / 2 = 1.
        for (int i = 0; i < gladiators + gladiators / 2; i++)
        {
            // Index i % 3 == 1 gets two-handed appearance 0, other weapons get one-handed
            // appearance i % 8, and shields alternate appearances 0 and 1; with 3 gladiators that
            // is one-hand 0, two-hand 0, one-hand 2, shield 1.
            var weapon = i >= gladiators ? RPGObjectsAsset.Instance.GetWeapon(i % 2, WeaponType.shield)
                : i % 3 == 1 ? RPGObjectsAsset.Instance.GetWeapon(0, WeaponType.twoHand) : RPGObjectsAsset.Instance.GetWeapon(i % 8, WeaponType.oneHand);
            // Centres the row on x 0 with 1.5 spacing: 4 items sit at -2.25, -0.75, 0.75 and 2.25,
            // all at z 2.
            weapon.Position = new Vector3(-1.5f * (gladiators + gladiators / 2 - 1) / 2 + 1.5f * i, 0, 2);
            SpawnerRPGObjects.Spawn(weapon);
        }
        foreach (var prefab in new[] { "Prefabs/CameraRig", "Prefabs/UI/BattleHUD", "Prefabs/Effects" })
            Object.Instantiate(Resources.Load<GameObject>(prefab));

        // One step runs before listing, so bodies created during it are found.
        Engine.Step(1 / 60f);
        foreach (var body in Object.FindObjectsOfType<HumanAdapter>())
            Console.WriteLine(At() + "spawned " + Name(body.HumanRPGObject) + " at " + body.transform.position);
        float seconds = options["--seconds"], finishedAt = -1;
        // Stops when --seconds of unscaled time have passed, or 5 s after a result first appears,
        // whichever comes first.
        while (Time.unscaledTime < seconds && (finishedAt < 0 || Time.unscaledTime < finishedAt + 5))
        {
            Engine.Step(1 / 60f);
            ReportShown();
            // Records only the first time a result is seen.
            if (finishedAt < 0 && StaticBattleGenerator.LastResult != null) finishedAt = Time.unscaledTime;
        }
        if (StaticBattleGenerator.LastResult == null) Console.WriteLine(At() + "time is up: the battle goes on");
        gameData = GameData.GetGameData();
        Console.WriteLine("Saved game: gold " + gameData.CurrentGold + ", progress " + gameData.CurrentProgress);
        return 0;
    }

    static readonly HashSet<GameObject> Shown = new HashSet<GameObject>();
    static void ReportShown()
    {
        // Each panel or dialog clone is printed once; the HashSet stops repeats across frames.
        foreach (var t in Object.FindObjectsOfType<Transform>())
            if ((t.name.EndsWith("Panel(Clone)") || t.name.EndsWith("Dialog(Clone)")) && Shown.Add(t.gameObject))
                Console.WriteLine(At() + "shown: " + t.name.Replace("(Clone)", ""));
    }

    static void Place<T>(string name, Vector3 position, float yaw, string fields) where T : MonoBehaviour
    {
        var point = new GameObject(name);
        point.transform.position = position;
        point.transform.rotation = Quaternion.Euler(0, yaw, 0);
        var component = point.AddComponent<T>();
        // Lays the JSON over the new component's serialized fields; null keeps its defaults.
        if (fields != null) JsonUtility.FromJsonOverwrite(fields, component);
    }

    static string At() { return "[" + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + " s] "; }

    static string Name(HumanCharacter human)
    {
        if (human == null) return "nobody";
        string name;
        if (!Names.TryGetValue(human, out name))
            Names[human] = name = human.ControlledByPlayer ? "the player" : "gladiator " + ++_gladiators + " (fraction " + human.FractionMask + ")";
        return name;
    }

    static string Describe(InteractiveObject obj)
    {
        // Looks up the RPG object behind the transform and tests for a human, then a weapon, then
        // armour, falling back to the transform's name.
        var rpg = obj == null ? null : RPGGOTransformsManager.GetRPGGO(obj.ObjTransform);
        if (rpg is HumanCharacter) return Name((HumanCharacter)rpg);
        if (rpg is Weapon) return ((Weapon)rpg).Weapon_Type + " weapon " + rpg.Appearance;
        if (rpg is DZ_RPG_Engine.ClothArmor) return "armour " + rpg.Appearance;
        return obj == null ? "nothing" : obj.ObjTransform.name;
    }

    static void Listen()
    {
        InteractiveObject.OnInteractiveObjectCreated += obj =>
        {
            var human = obj as Human;
            if (human == null) return;
            human.OnAddActiveInteraction += interaction =>
            {
                var hold = interaction as HoldInteraction;
                // Prints only holds this human started itself, skipping onBody ones.
                if (hold != null && hold.MasterObject == human && hold.TakingType != TakingTypes.onBody)
                    Console.WriteLine(At() + Describe(human) + " takes " + Describe(hold.SubmessiveObject) + " (" + hold.TakingType + ")");
            };
        };
        TPCGlobalEventSystem.OnDamage += (damage, target) =>
            Console.WriteLine(At() + Describe(damage.Source) + " hits " + Describe(target) + " for " + damage.Value.ToString("0.0", CultureInfo.InvariantCulture));
        HumanAdapter.OnKillingHum += (killer, victim) => Console.WriteLine(At() + Name(killer) + " kills " + Name(victim));
        StaticBattleGenerator.OnFinish += result =>
            Console.WriteLine(At() + "battle finished: " + (result.IsPlayerAlive ? "won" : "lost") + ", the player's kills: " + result.FragsCount);
    }
}
