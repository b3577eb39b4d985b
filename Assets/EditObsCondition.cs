/*
 * Holds an inspector-editable array of obstacle entries, each with a level, a name and transform
 * values.
 */
using UnityEngine;
using System;

public class EditObsCondition : MonoBehaviour {
	[Serializable]
	public class OtherObsInf
	{
		public int level;
		public string name;
		public Vector3 postiton;
		public Vector3 rotation;
		public Vector3 scale;
	}
	public OtherObsInf[] otherObsInf;

}
