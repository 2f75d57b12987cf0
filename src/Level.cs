/*
 * Serializable record for one level: its id, names, difficulty and prefab. Each constructor
 * overload fills only the fields its arguments cover. Field initializers run before any
 * constructor body, so the overloads without a difficulty argument get DefaultDifficulty, which is
 * 5.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Level {
    public int id;
    public string creatorName;
    public string levelName;
    public float difficulty;
    public float DefaultDifficulty = 5;
    public GameObject prefabLevel;

    public Level(int id, string levelName, string creatorName, float difficulty) {
        this.id = id;
        this.levelName = levelName;
        this.creatorName = creatorName;
        this.difficulty = difficulty;
    }

    public Level(int id, string creatorName, float difficulty) {
        this.id = id;
        this.levelName = String.Empty;
        this.creatorName = creatorName;
        this.difficulty = difficulty;
    }

    public Level(int id, float difficulty) {
        this.id = id;
        this.creatorName = String.Empty;
        this.difficulty = difficulty;
    }

    public Level(int id, string creatorName) {
        this.id = id;
        this.creatorName = creatorName;
        this.difficulty = DefaultDifficulty;
    }

    public Level(int id) {
        this.id = id;
        this.creatorName = String.Empty;
        this.difficulty = DefaultDifficulty;
    }
}
