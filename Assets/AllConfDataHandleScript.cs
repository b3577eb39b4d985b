/*
 * Loads game configuration and player save data, and serves them by table name and integer id.
 * InitData reads every XML TextAsset under Resources/Xml, loads or creates the encrypted user
 * save, then starts a coroutine that fetches the encrypted per-scene part files. Table lookups
 * parse the matching XML into a static cache on first use, so the coroutine depends on the
 * PveScene and PveSceneObs tables being readable. Once both part tables are cached,
 * loadingConfComplete is set and the scene builder is told to load prefabs. Player data is written
 * back when the app loses focus, pauses or quits.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class AllConfDataHandleScript : MonoBehaviour {

	public static AllConfDataHandleScript instance;
	/// <summary>
	/// dataKey decrypts the shipped .conf files, while userDataKey, taken from the device id in
	/// Awake, encrypts the save file.
	/// </summary>
	[HideInInspector]
	public static string dataKey = "VrRunnerConfKey1";
	/// <summary>
	/// userDataKey stays null until Awake runs, which the focus and pause handlers check before
	/// saving.
	/// </summary>
	[HideInInspector]
	public static string userDataKey;

	[HideInInspector]
	public bool loadingConfComplete;
	public bool clearData;

	Dictionary<string, TextAsset> xmlTextAsset = new Dictionary<string, TextAsset>();

	private static AllPlayerDataHandleScript allPlayerData = new AllPlayerDataHandleScript();
	/// <summary>
	/// Maps table name to id to record. Each table is filled once and, being static, outlives any
	/// single instance of this component.
	/// </summary>
	private static Dictionary<string, Dictionary<int, object>> allConfDictionary = new Dictionary<string, Dictionary<int, object>>();

	/// <summary>
	/// 深度copy
	/// </summary>
	/// <param name="RealObject">Real object.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Clone<T>(T RealObject)
	{
		// Deep copy by a BinaryFormatter round trip, so T and every object it reaches must be
		// [Serializable] or Serialize throws.
		using (Stream stream = new MemoryStream())
		{
			IFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, RealObject);
			stream.Seek(0, SeekOrigin.Begin);
			return (T)formatter.Deserialize(stream);
		}
	}

	void Awake(){
		instance = this;

		// Substring(0, 16) needs an identifier of at least 16 characters, otherwise it throws
		// ArgumentOutOfRangeException.
		userDataKey = SystemInfo.deviceUniqueIdentifier.Substring(0, 16);
	}

	/// <summary>
	/// Order matters: LoadXml must fill xmlTextAsset before any table lookup, and the coroutine's
	/// table reads depend on it.
	/// </summary>
	public void InitData(){
		//加载所有Xml文档
		LoadXml();
		//加载玩家数据
		LoadUserData();
		//加载其他数据
		StartCoroutine(LoadSceneDataFromConf_android());
	}

	private void LoadXml(){
		TextAsset[] textAssets = Resources.LoadAll<TextAsset>("Xml/");
		for(int i = 0; i < textAssets.Length; i++){
			// When two assets share a name, the first one found is kept.
			if(!xmlTextAsset.ContainsKey(textAssets[i].name)){
				xmlTextAsset.Add(textAssets[i].name, textAssets[i]);
			}
		}
		textAssets = null;
	}

	private void LoadConfig<T>(ref T t, byte[] data){
		// Decrypts with the shared IV and dataKey, then unpacks the plain bytes into t.
		data = ConfigurationUtility.AESDecrypt(data, ConfigurationUtility.ivByte, dataKey);
		ConfigurationUtility.MsgUnpack(ref t, data);
	}

	/// <summary>
	/// Each PveScene row's name becomes a file name: a row with id 4 and name "a" is fetched from
	/// path + "a.conf" and stored under key 4 in "TheScenePart".
	/// </summary>
	private IEnumerator LoadSceneDataFromConf_android(){
		string path = ConfigurationUtility.GetLogicAssetBundlePath(true);

		Dictionary<int, object> dic_ = new Dictionary<int, object>();
		int m_count = GetDicitonaryCount("PveScene");
		WWW www = null;
		List<TheScenePart> scenePart = null;
		string str = string.Empty;
		PveScene ps = null;
		// Ids are probed as 1..count, so the table must hold consecutive ids from 1. A missing id
		// returns null and ps.name throws.
		for(int i = 0; i < m_count; i++){
			ps = GetDicitonaryData("PveScene", i + 1) as PveScene;
			str = ps.name;
			scenePart = new List<TheScenePart>();
			www = new WWW(path + str + ".conf");
			// Files are downloaded one after another, each waited on before its bytes are read.
			yield return www;
			if(www.error != null){
				// Throwing inside the coroutine stops it, leaving loadingConfComplete false and
				// prefab loading never started.
				throw new Exception(www.error);
			}
			LoadConfig(ref scenePart, www.bytes);
			www = null;
			dic_.Add(ps.id, scenePart);
			scenePart = null;
			str = string.Empty;
			ps = null;
		}
		// Add throws if the key already exists, and the cache is static, so this coroutine can
		// complete only once per run.
		allConfDictionary.Add("TheScenePart", dic_);
		dic_ = null;

		dic_ = new Dictionary<int, object>();
		scenePart = null;
		www = null;
		PveSceneObs pso = null;
		m_count = GetDicitonaryCount("PveSceneObs");
		for(int i = 0; i < m_count; i++){
			pso = GetDicitonaryData("PveSceneObs", i + 1) as PveSceneObs;
			str = pso.name;
			scenePart = new List<TheScenePart>();
			www = new WWW(path + str + ".conf");
			yield return www;
			if(www.error != null){
				throw new Exception(www.error);
			}
			LoadConfig(ref scenePart, www.bytes);
			www = null;
			// Obstacle parts are keyed by their position i + 1, not by the row's id.
			dic_.Add(i + 1, scenePart);
			scenePart = null;
			str = string.Empty;
			pso = null;
		}
		allConfDictionary.Add("TheObsPart", dic_);
		dic_ = null;

		loadingConfComplete = true;
		SceneCreateScript.instance.StartLoadPrefab();
	}

	/// <summary>
	/// Synchronous counterpart that reads the same files through ConfigurationUtility.LoadConfig
	/// and keys obstacle parts by the row's id.
	/// </summary>
	private void LoadSceneDataFromConf(){
		string path = ConfigurationUtility.GetLogicAssetBundlePath(false);

		Dictionary<int, object> dic_ = new Dictionary<int, object>();
		int m_count = GetDicitonaryCount("PveScene");
		List<TheScenePart> scenePart = null;
		PveScene ps = null;
		for(int i = 0; i < m_count; i++){
			ps = GetDicitonaryData("PveScene", i + 1) as PveScene;
			scenePart = new List<TheScenePart>();
			ConfigurationUtility.LoadConfig(ref scenePart, ps.name + ".conf", path, dataKey);
			dic_.Add(ps.id, scenePart);
			scenePart = null;
			ps = null;
		}
		allConfDictionary.Add("TheScenePart", dic_);
		dic_ = null;

		dic_ = new Dictionary<int, object>();
		scenePart = null;
		m_count = GetDicitonaryCount("PveSceneObs");
		PveSceneObs pso = null;
		for(int i = 0; i < m_count; i++){
			pso = GetDicitonaryData("PveSceneObs", i + 1) as PveSceneObs;
			scenePart = new List<TheScenePart>();
			ConfigurationUtility.LoadConfig(ref scenePart, pso.name + ".conf", path, dataKey);
			dic_.Add(pso.id, scenePart);
			scenePart = null;
			pso = null;
		}
		allConfDictionary.Add("TheObsPart", dic_);
		dic_ = null;

		loadingConfComplete = true;
		SceneCreateScript.instance.StartLoadPrefab();
	}

	public void ResetGame(){

	}

	//获取单条数据
	public object GetDicitonaryData(string dictionaryName, int key){
		// Returns null when the parsed table has no such key.
		initXmlDatas(dictionaryName);
		object getObj = null;

		if(allConfDictionary.ContainsKey(dictionaryName) && allConfDictionary[dictionaryName].ContainsKey(key)){
			getObj = allConfDictionary[dictionaryName][key];
		}

		return getObj;
	}
	//获取字典的总数
	public int GetDicitonaryCount(string dictionaryName){
		int totalCont = 0;

		// Looking up key 1 forces the table to be parsed before its Count is read. A table that
		// parses empty stays at 0.
		if(allConfDictionary.ContainsKey(dictionaryName)){
			totalCont = allConfDictionary[dictionaryName].Count;
			if(totalCont == 0){
				GetDicitonaryData(dictionaryName, 1);
				totalCont = allConfDictionary[dictionaryName].Count;
			}
		}
		else{
			GetDicitonaryData(dictionaryName, 1);
			totalCont = allConfDictionary[dictionaryName].Count;
		}

		return totalCont;
	}
	//根据条件获取数据(动态获取数据)
	public List<object> GetDicitonaryDataList(string dictionaryName, params object[] args){
		initXmlDatas(dictionaryName);

		// Arguments are field-name and value pairs: ("hardLevel", 2, "name", "x") keeps rows whose
		// hardLevel is 2 and name is "x". Fewer than two arguments return every row.
		List<object> getObj = new List<object>();

		FieldInfo[] fs;
		bool[] dataType;
		if(allConfDictionary.ContainsKey(dictionaryName)){
			foreach(object ob in allConfDictionary[dictionaryName].Values){
				Type t = ob.GetType();
				bool isAdd = false;
				//循环判断条件
				if(args.Length > 1){
					dataType = new bool[args.Length / 2];
					for(int a = 0; a < dataType.Length; a++){
						dataType[a] = false;
					}

					int dataIndex = 0;
					for(int a = 0; a < args.Length; a += 2){
						fs = t.GetFields();
						foreach(FieldInfo fi in fs){
							// Values are compared with Equals on boxed objects, so the argument
							// type must match the field type exactly: 2 matches an int field but
							// not a float one.
							if(fi.Name.Equals(args[a]) && fi.GetValue(ob).Equals(args[a + 1])){
								dataType[dataIndex] = true;
								dataIndex ++;
								break;
							}
						}
					}

					//判断是否全部符合，符合则返回true
					bool resultData = true;
					// A row qualifies only if every slot is true. Since dataIndex advances only on
					// a match, any unmatched pair leaves a false slot.
					for(int a = 0; a < dataType.Length; a++){
						if(!dataType[a]){
							resultData = false;
							break;
						}
					}

					if(resultData){
						isAdd = true;
					}
				}
				else{
					isAdd = true;
				}
				//判断是否加入
				if(isAdd){
					getObj.Add(ob);
				}
				t = null;
			}
		}

		return getObj;
	}
	//获取对象中的字段object值
	private object GetObjectProperties(string pName, object target){
		BindingFlags bindingFlags = BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.SetField|BindingFlags.GetProperty;
		// A missing field makes GetField return null, and the call then throws.
		return target.GetType().GetField(pName, bindingFlags).GetValue(target);
	}

	//获取XML文档中的数据插值到固定的类型中
	private void initXmlDatas(string className){
		//如果已经存在数据，则不处理
		if(allConfDictionary.ContainsKey(className)){
			return;
		}

		string rootNodeName = className;

		XmlDocument doc = new XmlDocument();
		// The TextAsset name, the XML root element and the C# class name must all equal className.
		// A missing asset throws KeyNotFoundException.
		doc.LoadXml(xmlTextAsset[className].text.Trim());
		XmlNode root = doc.SelectSingleNode(rootNodeName);
		XmlNodeList nodeList = root.ChildNodes;

		Type t = Type.GetType(className);

		Dictionary<int, object> targetDictionary = new Dictionary<int, object>();
		BindingFlags bindingFlags = BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.SetField|BindingFlags.GetProperty;

		object newOb = null;
		XmlElement store = null;
		XmlElement newNode = null;
		for(int i = 0; i < nodeList.Count; i++){
			// Needs a public parameterless constructor and resolves the bare type name.
			newOb = t.Assembly.CreateInstance(t.Name);

			store = (XmlElement)nodeList[i];
			for(int j = 0; j < store.ChildNodes.Count; j++){
				newNode = (XmlElement)store.ChildNodes[j];
				// Child elements are matched to public fields by name, and their text is converted
				// to the field type: <ruleValue>1.5</ruleValue> sets a float field to 1.5. Unknown
				// elements are ignored.
				for(int z = 0; z < t.GetFields().Length; z++){
					if(t.GetFields()[z].Name == newNode.Name){
						t.GetField(newNode.Name, bindingFlags).SetValue(newOb, Convert.ChangeType(newNode.InnerText, t.GetFields()[z].FieldType));
						break;
					}
				}

				newNode = null;
			}
			// The record must have an int field named id. When ids repeat, the first row wins.
			if(!targetDictionary.ContainsKey((int)GetObjectProperties("id", newOb))){
				targetDictionary.Add((int)GetObjectProperties("id", newOb), newOb);
			}

			newOb = null;
			store = null;
		}
		allConfDictionary.Add(className, targetDictionary);

		t = null;
		targetDictionary = null;
	}

	private void LoadUserData(){
		
		string destPath = ConfigurationUtility.GetConfigPath();

		string str = PlayerPrefs.GetString("NewVersion1.0");

		// An empty marker means fresh or wiped prefs, so all PlayerPrefs and any old save file are
		// cleared before loading.
		if(str == null || str == string.Empty){
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetString("NewVersion1.0", "NewVersion1.0");
			if(File.Exists(destPath + "userdata.conf")){
				File.Delete(destPath + "userdata.conf");
			}
		}

		// Without a save file, defaults are built and written out at once. Otherwise the decrypted
		// save replaces the player-data singleton.
		if(!File.Exists(destPath + "userdata.conf")){
			AllPlayerDataHandleScript.instance.InitData();
			ConfigurationUtility.WriteConfigBack("userdata.conf", AllPlayerDataHandleScript.instance, userDataKey);
		}
		else{
			ConfigurationUtility.LoadConfig(ref allPlayerData, "userdata.conf", destPath, userDataKey);
			AllPlayerDataHandleScript.instance = allPlayerData;
		}
	}

	/// <summary>
	/// 将玩家游戏数据信息写回conf文件
	/// </summary>
	public void WriteDataConf(){
		ConfigurationUtility.WriteConfigBack("userdata.conf", AllPlayerDataHandleScript.instance, userDataKey);
	}

	void OnApplicationFocus(bool focus){
		if(!focus && userDataKey != null){
			WriteDataConf();
		}
	}

	void OnApplicationPause(bool pause){
		if(pause && userDataKey != null){
			WriteDataConf();
		}
	}

	void OnApplicationQuit(){
		WriteDataConf();
	}
}
