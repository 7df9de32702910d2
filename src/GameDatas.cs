using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every saved value goes through here, over the engine's PlayerPrefs.
/// </summary>
public static class SavePrefs
{
    public static int GetInt(string key, int def)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static string GetString(string key, string def)
    {
        return PlayerPrefs.GetString(key, def);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}

public static class MyLibrary
{
    /// <summary>
    /// Seconds since the time saved under key (a round-trip "o" UTC time), 0 if none.
    /// </summary>
    public static double GetTotalSecondsTravelTime(string key)
    {
        string saved = SavePrefs.GetString(key, "");
        if (string.IsNullOrEmpty(saved)) return 0;
        return (DateTime.UtcNow - DateTime.Parse(saved, null, System.Globalization.DateTimeStyles.RoundtripKind)).TotalSeconds;
    }

    public static string MinutesToString(int secs)
    {
        return string.Format("{0:00}:{1:00}", secs / 60, secs % 60);
    }
}

/// <summary>
/// The player's saved wallet and items. A new player starts with full energy and nothing else.
/// </summary>
public static class GameDatas
{
    public const int MaxEnergy = 100;
    const string keyEnergyTime = "EnergyTimeString";

    /// <summary>
    /// Below the maximum, energy recovers GameBalance.energyRecoveryRate points an hour, counted
    /// from the time saved under "EnergyTimeString", which moves on by the whole periods used.
    /// </summary>
    public static int Energy
    {
        get
        {
            int energy = SavePrefs.GetInt("Energy", MaxEnergy);
            if (energy < MaxEnergy)
            {
                double period = 3600.0 / GameBalance.energyRecoveryRate;
                double elapsed = MyLibrary.GetTotalSecondsTravelTime(keyEnergyTime);
                int points = (int)(elapsed / period);
                if (points > 0)
                {
                    energy = Math.Min(MaxEnergy, energy + points);
                    SavePrefs.SetInt("Energy", energy);
                    SavePrefs.SetString(keyEnergyTime, DateTime.UtcNow.AddSeconds(points * period - elapsed).ToString("o"));
                }
            }

            return energy;
        }

        set
        {
            if (value < MaxEnergy && Energy >= MaxEnergy)
            {
                SavePrefs.SetString(keyEnergyTime, DateTime.UtcNow.ToString("o"));
            }

            SavePrefs.SetInt("Energy", value);
        }
    }

    public static int Coins { get { return SavePrefs.GetInt("Coins", 0); } set { SavePrefs.SetInt("Coins", value); } }
    public static int Gems { get { return SavePrefs.GetInt("Gems", 0); } set { SavePrefs.SetInt("Gems", value); } }
    public static int ItemShield { get { return SavePrefs.GetInt("ItemShield", 0); } set { SavePrefs.SetInt("ItemShield", value); } }
    public static int ItemPowerup { get { return SavePrefs.GetInt("ItemPowerup", 0); } set { SavePrefs.SetInt("ItemPowerup", value); } }
}

public static class GameBalance
{
    /// <summary>Energy points recovered an hour.</summary>
    public static int energyRecoveryRate = 12;
    /// <summary>Gems to be reborn in a stage.</summary>
    public static int CostReborn = 10;
    /// <summary>Coins for a powerup (0) and a shield (1).</summary>
    public static int[] CostItems = new int[] { 300, 300 };
    public static int MaxItems = 99;
    public static int[] PlayerMaxItems = new int[] { 3, 3 };
    /// <summary>Gems for energy back to full in the shop.</summary>
    public static int CostEnergyFull = 20;
}

public static class StateDatas
{
    public static bool GetStageLevelCompleted(int stage, int level)
    {
        return SavePrefs.GetInt(string.Format("Stage_{0}_{1}", stage, level), 0) == 1;
    }

    public static void SetStageLevelCompleted(int stage, int level)
    {
        SavePrefs.SetInt(string.Format("Stage_{0}_{1}", stage, level), 1);
    }
}

public static class GameStates
{
    public static bool IsTutorialCompleted(int step)
    {
        return SavePrefs.GetInt("Tutorial_" + step, 0) == 1;
    }

    public static void SetTutorialCompleted(int step)
    {
        SavePrefs.SetInt("Tutorial_" + step, 1);
    }
}

/// <summary>
/// The planes in the plane bar's slots, the drones in the drone slots (0 or less: empty) and
/// each plane's or drone's level.
/// </summary>
public static class PlayerSavedDatas
{
    static readonly int[] defaultPlanes = { 1001, 1002, 1004 };

    public static int GetPlaneSlot(int slot)
    {
        return SavePrefs.GetInt("PlaneSlot_" + slot, defaultPlanes[slot]);
    }

    public static int GetDroneSlot(int slot)
    {
        return SavePrefs.GetInt("DroneSlot_" + slot, 0);
    }

    public static int GetPlaneLevel(int id)
    {
        return SavePrefs.GetInt("PlaneLevel_" + id, 0);
    }
}

public enum StatsInfo
{
    Armor = 0,
    Power = 1,
    Rate = 2,
    Range = 3,
}

/// <summary>
/// Plane stats: totals are start + step × level. A range of 0 is unlimited.
/// </summary>
public static class PlayerGetDatas
{
    class PlaneStats
    {
        public int armor, stepArmor, power, stepPower, range, stepRange;
        public float rate;
    }

    static readonly Dictionary<int, PlaneStats> planes = new Dictionary<int, PlaneStats>
    {
        { 1001, new PlaneStats { armor = 100, stepArmor = 10, power = 20, stepPower = 2, rate = 0.15f } },
        { 1002, new PlaneStats { armor = 120, stepArmor = 12, power = 6, stepPower = 1, rate = 0.05f, range = 4 } },
        { 1004, new PlaneStats { armor = 90, stepArmor = 9, power = 30, stepPower = 3, rate = 0.3f } },
    };

    static PlaneStats Get(int id)
    {
        return planes.TryGetValue(id, out var s) ? s : new PlaneStats();
    }

    public static int GetTotalArmor(int id, int level)
    {
        return Get(id).armor + Get(id).stepArmor * level;
    }

    public static int GetStepArmor(int id)
    {
        return Get(id).stepArmor;
    }

    public static int GetTotalPower(int id, int level)
    {
        return Get(id).power + Get(id).stepPower * level;
    }

    public static int GetStepPower(int id)
    {
        return Get(id).stepPower;
    }

    public static float GetRateStatus(int id)
    {
        return Get(id).rate;
    }

    public static int GetTotalRange(int id, int level)
    {
        return Get(id).range + Get(id).stepRange * level;
    }
}

/// <summary>
/// Drone stats by drone id: 2001 and 2004 shoot, 2002 heals, 2003 attracts coins, 2005 recovers.
/// </summary>
public static class Drone_Data_Balance
{
    public static int StartPower2001 = 10, StepPower2001 = 2;
    public static int StartHeal2002 = 5, StepHeal2002 = 1;
    public static float RateHeal2002 = 3;
    public static float StartAttractRange2003 = 3, StepAttractRange2003 = 0.5f;
    public static int StartPower2004 = 15, StepPower2004 = 3;
    public static float StartRateRecover2005 = 20, StepRateRecover2005 = 1;
}

public static class DeviceDatas
{
    /// <summary>Colours of the reward ranks, from common (0) up.</summary>
    public static Color[] rankColors = new Color[]
    {
        new Color(1f, 1f, 1f),
        new Color(0.18f, 0.8f, 0.57f),
        new Color(0.98f, 0.85f, 0.13f),
    };
}

[Serializable]
public class Bonus
{
    public int bonusCoins;
    public int bonusGems;
    public int bonusEnergy;
    public int bonusShield;
    public int bonusPower;
    public int bonusBoxNumber;
    public int bonusBoxRank;
}

/// <summary>
/// Rewards of every stage's three levels, loaded from Resources/Datas/Bonus/DataBonus.
/// </summary>
[CreateAssetMenu]
public class DataBonus : ScriptableObject
{
    public StageBonus[] StateBonusDatas;
}

public enum TypeQuest
{
    Daily,
}
