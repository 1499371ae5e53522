/*
 * Keeps the configured levels and an index into them; currentLevel returns the selected LevelData,
 * and SetNextLevel moves forward without passing the last level. LevelData holds each level's slot
 * count, ring count, multi-ring chance, active color IDs and goals, and GoalData pairs a ring type
 * and color with an amount.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {

    public LevelData[] levels;
    private int currentLevelID;

    [HideInInspector] public LevelData currentLevel {
        get {
            // levels must hold at least one entry, because currentLevelID starts at 0.
            return levels[currentLevelID];
        }
    }

    //####### STATIC METHODS & SINGLETON #######
    private static LevelController _instance;
    public static LevelController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<LevelController>();
            }
            return _instance;
        }
    }
    
    public void SetNextLevel() {
        // With three levels the index goes 0, 1, 2 and then stays at 2.
        currentLevelID = (currentLevelID < levels.Length - 1) ? currentLevelID + 1 : currentLevelID;
    }
}

[System.Serializable]
public class LevelData {
    public int slotCount;
    public int ringCount;
    public int multiRingPercent;
    public RingType ringType;
    public int[] activeColors;
    [Space]
    public GoalData[] goals;


}

[System.Serializable]
public class GoalData {
    public RingType ringType;
    public int colorID;
    public int amount;
}
