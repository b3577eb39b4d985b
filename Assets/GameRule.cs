/*
 * Game rule record loaded from XML, whose ruleValue is looked up by id.
 */
using UnityEngine;

public class GameRule {

	public int id;
	public float ruleValue;
}
