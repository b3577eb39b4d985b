using UnityEngine; 
using UnityEngine.UI;
using System; 
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class GameManager{
	private static GameManager _ins; 
	/// <summary>
	/// Created lazily on first access and shared from then on.
	/// </summary>
	public static GameManager instance{ 
		get{ 
			if(_ins == null){
				_ins = new GameManager();
			}
			return _ins;
		}
	} 

	/// <summary>
	/// 打开界面
	/// </summary>
	/// <param name="viewKey">View key.</param>
	/// <param name="rep">If set to <c>true</c> rep.</param>
	public void OpenStage72(string viewKey, bool rep = true) {
	}

	/// <summary>
	/// 关闭上一页
	/// </summary>
	/// <returns><c>true</c>, if stage72 was closed, <c>false</c> otherwise.</returns>
	public bool CloseStage72() {
		return false;
	}

	/// <summary>
	/// 关闭全部界面
	/// </summary>
	public void CloseStage72All() {
	}

	//list列表排序
	public void ListSort(string field, string rule, List<object> list){ 
		// Only "asc" or "desc" (any case) sorts. A null, empty or other rule leaves the list
		// untouched.
		if(!string.IsNullOrEmpty(rule)){ 
			if(rule.ToLower().Equals("desc") || rule.ToLower().Equals("asc")){ 
				try{ 
					list.Sort(delegate(object obj1, object obj2){ 
						// The property is looked up on the first object's type and then read from
						// both objects, so all items need that property.
						Type type = obj1.GetType(); 
						PropertyInfo prop = type.GetProperty(field);
						if (rule.ToLower().Equals("asc")) { 
							// Values are compared as strings, so "10" sorts before "9".
							return prop.GetValue(obj1, null).ToString().CompareTo(prop.GetValue(obj2, null).ToString());
						}else{ 
							return prop.GetValue(obj2, null).ToString().CompareTo(prop.GetValue(obj1, null).ToString());
						}
					});
				} catch(System.Exception){ 
				} 
			}
		}

	}

	/// <summary>
	/// 得到随机名字
	/// </summary>
	public string getRandomName() { 
		List<object> randomNames = AllConfDataHandleScript.instance.GetDicitonaryDataList("RandomName", "all");
		string randomName = string.Empty;
		return randomName;
	}

	/// <summary>
	///渐变过度使用的方法
	/// </summary>
	/// <param name="mImage">显示的组件</param>
	/// <param name="time">持续时间</param>
	/// <param name="from">起始参数（0-1）</param>
	/// <param name="to">目标参数（0-1）</param>
	/// <param name="delay">延迟时间</param>
	/// <param name="endFunction">结束方法</param>
	public IEnumerator TweenColor(MaskableGraphic mImage, float time, float from, float to,float delay, Action endFunction = null) {
		// Waits delay seconds before the fade begins.
		yield return new WaitForSeconds(delay);
		float step = 0;
		// Red, green and blue are always forced to white; only alpha is faded.
		mImage.color = new Color(1, 1, 1, from);
		while (time > 0) {
			// Each step covers the remaining distance spread over the remaining time. Example:
			// from 0, to 1, time 0.5 and frames of 0.1 give steps of 0.2.
			step = ((to - from) / time) * Time.deltaTime;
			time -= Time.deltaTime;
			mImage.color = new Color(1, 1, 1, from += step); 
			yield return new WaitForEndOfFrame();
		}
			
		// Snaps to the exact target, because the last frame can overshoot or fall short. With time
		// <= 0 the loop is skipped and alpha jumps straight to this value.
		mImage.color = new Color(1, 1, 1, to);
		if (endFunction != null) {
			endFunction();
		}
	} 

	/// <summary>
	/// 控制最底部的面板
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void ShowBottomBar(bool isShow) {
	}

	/// <summary>
	/// 打开复活界面
	/// </summary>
	public void OpenAlert(string viewKey) {
		PCVeiwManager.instance.ShowVeiw("Relive");
	} 

	/// <summary>
	/// 关闭提示弹框
	/// </summary>
	public void CloseAlertAll() { 
	} 
}
