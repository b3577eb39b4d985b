/*
 * Lazily created singleton that records which ground is in focus. OpenGround ignores a request for
 * the name already focused and calls CloseMainTop when leaving "MAIN_VIEW". StartGame clears the
 * focus.
 */
using UnityEngine; 
using System.Collections.Generic; 

public class GroundManager{
	private static GroundManager _ins; 
	public static GroundManager instance{ 
		get{ 
			if(_ins == null){
				_ins = new GroundManager();
			}
			return _ins;
		}
	}

	public string focusGround = string.Empty;//正在进行

	private static Dictionary<string, int> cu;

	/// <summary>
	/// 地面处理
	/// </summary>
	public void OpenGround(string groundName) { 
		if(focusGround == groundName) {
			return;
		}
		// The previous name is kept so the closing step can run after focusGround has changed.
		string lastGround = focusGround;
		focusGround = groundName;
		if(lastGround == "MAIN_VIEW") {
			CloseMainTop();
		}
		switch(focusGround) {  
			case "12321":
			{ 
				break; 
			} 
		} 
	}

	public void CloseMainTop() {
	}

	public void StartGame() {
		focusGround = string.Empty; 
	} 
}
