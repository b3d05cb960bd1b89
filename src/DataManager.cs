/*
 * Stores the reached level number in PlayerPrefs under one key, and a missing key reads as level
 * 1.
 */
using PELRAVAN;
using UnityEngine;

public class DataManager : Singleton<DataManager>
{
    public  void SaveCurrentLevel(int level)
    {
        PlayerPrefs.SetInt("currentLevel", level);
    }
    
    public   int LoadCurrentLevel()
    {
        return PlayerPrefs.GetInt("currentLevel", 1);
    }

    public int MaxLevel = 3;
}
