using UnityEngine;

public class PveScene {

	public int id;	//场景ID
	public int hardLevel;	//场景难则级数
	public string name;	//场景名
}
