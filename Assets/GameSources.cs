/*
 * Record populated from the GameSources XML table, keyed by its id field.
 */
using UnityEngine;

public class GameSources {

	public int id;
	public string name;
	public string img;
	public string model;
}
