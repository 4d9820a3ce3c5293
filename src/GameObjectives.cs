/*
 * Serializable goal data: a container of goal entries, each with sprite, description, progress
 * counts and an obstacle reference.
 */
using UnityEngine;
using System;

[Serializable]
public class GameObjectives {
    
    public GameObjectivesArr[] gameObjectivesArr;
}

[Serializable]
public class GameObjectivesArr {
    public UIAtlas atl;
    public string spriteName;
    public bool isGoalFinish;

    public int numberOfGoal;
    public string goalDescription;
    public int totalGoalCount;
    public string obstacleName;
    public int obstacleIndex;

}
