using UnityEngine;

public class MonsterList {

	public int id;	//怪物id
	public string type;	//radio类型
	public int score;	//破坏一个获得的分数
}
