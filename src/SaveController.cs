using UnityEngine;
using System;

/// <summary>
/// The player's progress, kept in PlayerPrefs: coins, levels passed, the selected level and
/// vehicle, and the unlocked vehicles. The game mode and the free-mode hit points are plain
/// statics, so they last across scene loads but not across a restart; each run fills the hit
/// points again as it starts.
/// </summary>
public static class SaveController
{
    public static event Action OnCoinChange;

    /// <summary>
    /// 1 free mode, 2 level mode. Level mode until free mode is chosen.
    /// </summary>
    public static int game_type = 2;
    public static int car_hp = 100;

    public static int GetPoints()
    {
        return PlayerPrefs.GetInt("points", 0);
    }

    public static void SavePoints(int delta)
    {
        PlayerPrefs.SetInt("points", GetPoints() + delta);
        if (OnCoinChange != null)
            OnCoinChange();
    }

    public static int GetLevels()
    {
        return PlayerPrefs.GetInt("levels", 0);
    }

    public static void SaveLevel(int levels)
    {
        PlayerPrefs.SetInt("levels", levels);
    }

    public static int GetSelectedLevel()
    {
        return PlayerPrefs.GetInt("selectedLevel", 0);
    }

    public static void SaveSelectedLevel(int level)
    {
        PlayerPrefs.SetInt("selectedLevel", level);
    }

    public static int IsVehicleUnlocked(int vehicle)
    {
        return PlayerPrefs.GetInt("vehicle" + vehicle, 0);
    }

    public static void UnlockVehicle(int vehicle)
    {
        PlayerPrefs.SetInt("vehicle" + vehicle, 1);
    }

    public static int GetSelectedVehicle()
    {
        return PlayerPrefs.GetInt("selectedVehicle", 0);
    }

    public static void SetSelectedVehicle(int vehicle)
    {
        PlayerPrefs.SetInt("selectedVehicle", vehicle);
    }

    public static void SetLevelMode()
    {
        game_type = 2;
    }

    public static void SetFreeMode()
    {
        game_type = 1;
        car_hp = 100;
    }

    public static bool IsLevelMode()
    {
        return game_type == 2;
    }

    public static bool IsFreeMode()
    {
        return game_type == 1;
    }
}
