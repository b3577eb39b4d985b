/*
 * Monster record populated from XML by field name and keyed by id.
 */
using UnityEngine;

public class MonsterData {

	public int id;
	public int type;
	public int mHp;

	public int mAtk;

}
