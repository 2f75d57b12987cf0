/*
 * Serializable pack of levels with an id and a name; the one-argument constructor leaves the name
 * empty.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class LevelPack {
	public int id;
	public string name;
	public List<Level> levelsList = new List<Level> ();

	public LevelPack(int id, string name) {
		this.id = id;
		this.name = name;
	}

	public LevelPack(int id) {
		this.id = id;
		this.name = string.Empty;
	}
}
