using System;

[Serializable]
public class PveSceneObs {

	public int id;	//tunID
	public string name;	//名字
	public int pveSceneId;	//tunID
	public int minLevel;	//隧道进入的最低等级
	public int maxLevel;	//隧道进入的最大等级

}
