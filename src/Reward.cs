/*
 * Serializable reward: a type (unlock, coins or gem) and an ObscuredInt count.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class Reward {
    public enum RewardType {UNLOCK, COINS, GEM};
    public RewardType type;
    public ObscuredInt count;
}
