using UnityEngine;

public class PvePrefab {

	public int id;	//唯一id
	public int which;	//所属组合id
	public string name;	//模型名
	public int num;	//模型序号
}
