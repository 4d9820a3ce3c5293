/*
 * Serializable thresholds and rewards for one level; coinsToCollect uses ObscuredInt from the
 * imported anti-cheat library.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class LevelRequirements {
    //use item
    public enum ItemToUse{BOOST, SHIELD};
    public int levelValue;
    /// <summary>
    /// Numeric thresholds start at -1 unless set in serialized data.
    /// </summary>
    public int distance = -1;
    public int jumpTimes = -1;
    public int totalHazardsCleared = -1;
    public int[] hazardsListCleared;
    public int crocsCleared = -1;
    public int bouldersCleared = -1;
    public int bonfiresCleared = -1;
    public ObscuredInt coinsToCollect = -1;
    public ItemToUse itemUse;
    public int useItemTimes = -1;
    public Reward[] rewards;
    public int coins;
}
