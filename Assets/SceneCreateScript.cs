/*
 * Builds the running track from config tables. Prefabs listed in PvePrefab are loaded from
 * Resources and copied into name-keyed pools, parked at clonePos. StartLoadPrefab waits for the
 * config, fills both pools in parallel coroutines and, once both completion flags are set, calls
 * NewRoad to pick the scenery and obstacle layouts for the current gameProgress.
 * StartSetScenePosition runs one SetPosition pass for scenery and one for obstacles; each moves
 * pooled objects lying behind the player onto layout points within range ahead. When both layout
 * lists are used up, the next road is offset past the last one and kept hidden until
 * EnterPortalSet reveals it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneCreateScript : MonoBehaviour {
	/// <summary>
	/// Set in Awake and shared through this static field; if several instances exist, the one whose
	/// Awake runs last is kept.
	/// </summary>
	public static SceneCreateScript instance;
	public Transform obsAndProp_Transform, scene_Transform;

	/// <summary>
	/// Becomes true only when the scenery pool coroutine ends; InsPrefabAndSetPortalPosition waits
	/// for this flag and the obstacle flag before the first NewRoad.
	/// </summary>
	[HideInInspector]
	public bool loadingScenePrefabComplete=false;
	[HideInInspector]
	public bool loadingObsPrefabComplete=false;
	/// <summary>
	/// While false, each object SetPosition places is pushed by UnshowPos and queued in
	/// nextRoadObj; EnterPortalSet sets it true again and pulls them back.
	/// </summary>
	private bool isShowPortal=true;

	/// <summary>
	/// First copy of the prefab whose id equals the PORTAL_ID rule; its "tunnel" child is moved
	/// away when a road's scenery is fully placed and returned by EnterPortalSet.
	/// </summary>
	private GameObject portalObj;
	/// <summary>
	/// Layout points of the current road still to be placed; SetPosition drops placed points from
	/// the front and clears a list once every point in it is placed.
	/// </summary>
	private List<TheScenePart> theScenePart = new List<TheScenePart>();
	private List<TheScenePart> theObsPart = new List<TheScenePart>();

	//所有障碍，道具物体
	public Dictionary<string,List<GameObject>> obsAndPropObj=new Dictionary<string, List<GameObject>>();
	//所有场景物体
	private Dictionary<string,List<GameObject>> scenePartObj=new Dictionary<string, List<GameObject>>();
	/// <summary>
	/// Objects of the next road placed while hidden; EnterPortalSet shifts each one back by
	/// UnshowPos and then empties the list.
	/// </summary>
	private List<GameObject> nextRoadObj = new List<GameObject>();
	
	/// <summary>
	/// InsData sets 1 under newbieGuide and 0 otherwise, and NewRoad increments it before use, so
	/// the first road is 2 or 1.
	/// </summary>
	public int gameProgress;    //关卡难度，递增，从1开始
	public int whichRoad;       //wp掌机属的PveScene总数
	private int whichObs;       //wp掌机属于那个Id编号的Scene
	/// <summary>
	/// Start sets (-1000,-1000,-1000); spare pool copies wait here, and while the player's z minus
	/// loadAgainDistance stays above -1000, the reuse test in SetPosition treats them as free.
	/// </summary>
	[HideInInspector]
	public Vector3 clonePos;    //未显示的位置信息
	/// <summary>
	/// Its z is 0, so hiding an object by adding it leaves the object's z unchanged, and the reuse
	/// test in SetPosition, which reads only z, handles hidden objects like visible ones.
	/// </summary>
	private Vector3 UnshowPos=new Vector3(1000f,1000f,0f);    //未显示的位置信息

	private float loadRoadDistance;
	private float loadAgainDistance;      //<
	/// <summary>
	/// Added to every layout point of the current road; it is zero for the first road and
	/// (lastSceneObjPos.x, portal_y, lastSceneObjPos.z) for each following one.
	/// </summary>
	public Vector3 setSceneDistance;
	/// <summary>
	/// Grows by each finished road's last scenery point plus 195.6 on z; from zero, a last point at
	/// z 500 gives z 695.6, where the next road's points start.
	/// </summary>
	public Vector3 lastSceneObjPos;
	private float portal_y;
	/// <summary>
	/// Written by the obstacle pass and read by both passes: when true, index 0 of a list holds the
	/// last point already placed, so placement resumes at 1; NewRoad and Reset set it false.
	/// </summary>
	private bool isStarted=false;
	public int reScene;
	/// <summary>
	/// Only the first NewRoad after Start or Reset starts the placement passes itself.
	/// </summary>
	private bool isFirst=true;

	public int nowLevel;
	/// <summary>
	/// NewRoad toggles it between 0 and 1 before use, so starting from 1 the first road takes
	/// cur[0], the next cur[1], and so on.
	/// </summary>
	private int nextObsIndex = 1;

	#region 装备，宠物,武器
	public Dictionary<string,List<GameObject>> equipmentObjDic=new Dictionary<string, List<GameObject>>();
	
	public Dictionary<string,List<GameObject>> weaponObjDic=new Dictionary<string, List<GameObject>>();

	public Dictionary<string,List<GameObject>> petObjDic=new Dictionary<string, List<GameObject>>();

	//撞击效果物体列表
	public Dictionary<int,GameObject> equipEffect=new Dictionary<int, GameObject>();
	#endregion
	/// <summary>
	/// z of the current road's last scenery point, before setSceneDistance is added.
	/// </summary>
	public float roadLength{get;private set;}

	public void Awake()
	{
		instance=this;
	}
	void Start () {
		clonePos = new Vector3(-1000, -1000, -1000);
		nextObsIndex = 1;
		isFirst=true;
		reScene=0;
		// Start only begins config loading; building the pools waits for a separate
		// StartLoadPrefab call.
		AllConfDataHandleScript.instance.InitData();
	}
	public void StartLoadPrefab(){
		StartCoroutine (LoadPrefabData ());
	}
	IEnumerator LoadPrefabData(){
		// Checks once per frame until the config tables are ready, because InsData reads GameRule
		// values from them.
		while (!AllConfDataHandleScript.instance.loadingConfComplete) {
			yield return null;		
		}
		InsData ();
	}
	void InsData(){
		loadRoadDistance = ((GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule",GameRuleType.LOAD_ROAD_DIS)).ruleValue;
		loadAgainDistance = ((GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule",GameRuleType.LOAD_AGAIN_DIS)).ruleValue;
		if(AllPlayerDataHandleScript.instance.playerData.newbieGuide){
			gameProgress = 1;
		}
		else{
			gameProgress = 0;
		}
		whichRoad = 0;
		isShowPortal = true;

		setSceneDistance=Vector3.zero;

		StartCoroutine (InsPrefabAndSetPortalPosition ());
	}
	IEnumerator InsPrefabAndSetPortalPosition(){
		InstantiateScene ();
		while (!loadingScenePrefabComplete || !loadingObsPrefabComplete) {
			yield return null;
		}
		NewRoad ();
	}

	//初始化所有障碍，道具，天空，场景路面物体
	void InstantiateScene(){
		// Scenery and obstacle pools are built at the same time; each coroutine sets its own
		// completion flag.
		StartCoroutine(InstantiateSceneAndObs(false));
		StartCoroutine(InstantiateSceneAndObs(true));
	}

	IEnumerator InstantiateSceneAndObs(bool isObs){
		Dictionary<string,List<GameObject>> objPartDic = isObs?obsAndPropObj:scenePartObj;
		// PvePrefab rows with which 1 are scenery and rows with which 2 go to the obstacle and
		// prop pool.
		List<object> objList = AllConfDataHandleScript.instance.GetDicitonaryDataList ("PvePrefab", "which", isObs?2:1);
		PvePrefab pp=null;
		UnityEngine.Object m_obj=null;
		List<GameObject> m_objList=null;
		string m_path=string.Empty;
		for(int m_num=0;m_num<objList.Count;m_num++){
			pp=objList[m_num] as PvePrefab;
			// A name that is already pooled is skipped, so duplicate rows add no copies; a prefab
			// that fails to load gets no entry, and SetPosition then skips layout points with that
			// name.
			if(!objPartDic.ContainsKey(pp.name)){
				m_path = isObs?"Prefab/Obs_Prop_Monster/":"Prefab/Scene/";
				m_path+=pp.name;
				m_obj = Resources.Load(m_path,typeof(UnityEngine.Object));
				if(m_obj!=null){
					m_objList=new List<GameObject>();
					// pp.num copies are made, one per frame, each parked at clonePos under its
					// parent transform.
					for(int i=0;i<pp.num;i++){
						m_objList.Add(Instantiate(m_obj) as GameObject);
						m_objList[i].transform.parent=isObs?obsAndProp_Transform:scene_Transform;
						m_objList[i].transform.localPosition=clonePos;
						yield return 1;
					}
					// Both passes make this check, so the portal comes from whichever pass first
					// loads the prefab whose id matches.
					if(portalObj == null && pp.id == (int)(AllConfDataHandleScript.instance.GetDicitonaryData("GameRule",GameRuleType.PORTAL_ID)as GameRule).ruleValue){
						portalObj = m_objList[0];
					}
					objPartDic.Add(pp.name,m_objList);
					m_objList=null;
					m_obj=null;
				}
				m_path=string.Empty;
			}
			yield return 0;
		}
		if(isObs){
			loadingObsPrefabComplete=true;
		}
		else{
			loadingScenePrefabComplete=true;
		}
	}

	public void EnterPortalSet(){
		isShowPortal=true;
		// SetPosition sets the tunnel's localPosition to exactly UnshowPos, so this subtraction
		// brings it back to (0,0,0).
		portalObj.transform.Find ("tunnel").transform.localPosition -= UnshowPos;
		for (int i = 0; i < nextRoadObj.Count; i++) {
			nextRoadObj[i].transform.position-=UnshowPos;
		}
		nextRoadObj.Clear();
	}
	
	//New level road
	void NewRoad(){
		isStarted=false;
		// Incremented before any lookup, so the new value selects this road's PveScene,
		// TheScenePart and hardLevel rows.
		gameProgress++;
		
		theScenePart.Clear();

		whichRoad=AllConfDataHandleScript.instance.GetDicitonaryDataList("PveScene","hardLevel",gameProgress).Count;
		PveScene pS = (PveScene)AllConfDataHandleScript.instance.GetDicitonaryData("PveScene",gameProgress);
		// Only the name's last character picks the obstacle scene: a name ending in 3 gives 3, and
		// one ending in 12 gives 2; a last character that is not a digit makes int.Parse throw.
		string lastDigit = pS.name.Substring (pS.name.Length - 1,1);
		int obsSceneId = int.Parse (lastDigit);
		if(AllPlayerDataHandleScript.instance.playerData.newbieGuide){
			nowLevel = pS.hardLevel;
		}
		else{
			nowLevel = 1;
		}
		theScenePart.AddRange((List<TheScenePart>)AllConfDataHandleScript.instance.GetDicitonaryData("TheScenePart",gameProgress));
		roadLength=theScenePart[theScenePart.Count-1].posititon.z;

		theObsPart.Clear ();
		List<object> list = AllConfDataHandleScript.instance.GetDicitonaryDataList("PveSceneObs","pveSceneId",obsSceneId);
		List<PveSceneObs> cur = null;
		if (list.Count != 0) {
			cur = new List<PveSceneObs>();
			PveSceneObs sceneObs = null;
			for(int i=0;i<list.Count;i++){
				// Each row is cloned before it is used; a row is kept when the player's level lies
				// in its inclusive minLevel to maxLevel range.
				sceneObs = (PveSceneObs)AllConfDataHandleScript.Clone<object>(list[i] );
				if(AllPlayerDataHandleScript.instance.playerData.level>= sceneObs.minLevel && AllPlayerDataHandleScript.instance.playerData.level <= sceneObs.maxLevel){
					cur.Add(sceneObs);		
				}
				sceneObs = null;
			}
			list=null;
			// The toggle runs on every call that finds obstacle rows, even when no row matches the
			// player's level.
			if(nextObsIndex == 0){
				nextObsIndex = 1;
			}
			else{
				nextObsIndex = 0;
			}
			int count = cur.Count;
			if(count != 0){
				// With one match that row is used; with more, the choice alternates between the
				// first two, so later matches are never picked.
				whichObs = count == 1?cur[0].id:cur[nextObsIndex].id;
				theObsPart.AddRange(AllConfDataHandleScript.instance.GetDicitonaryData("TheObsPart",whichObs)as List<TheScenePart>);
			}
			cur = null;
		}

		// Later roads are placed only through further StartSetScenePosition calls, because each
		// SetPosition pass ends at the first point that is out of range.
		if(isFirst){
			StartSetScenePosition ();
			isFirst=false;
		}
	}

	public void StartSetScenePosition(){
		StartCoroutine (SetPosition (false));
		StartCoroutine (SetPosition (true));
	}

	//设置物体的位置信息
	IEnumerator SetPosition(bool isObs){
		Dictionary<string,List<GameObject>> dicObj=isObs?obsAndPropObj:scenePartObj;
		List<TheScenePart> partList=isObs?theObsPart:theScenePart;
		int m_num=isStarted?1:0;
		while(m_num<partList.Count){
			if(isObs){
				isStarted=true;
			}
			// Stops at the first point more than loadRoadDistance ahead of the player; points
			// after it wait for a later pass, even if they are nearer.
			if(partList[m_num].posititon.z+setSceneDistance.z-Controller.instance.transform.position.z>loadRoadDistance){
				break;
			}
			if(dicObj.ContainsKey(partList[m_num].name)){
				bool m_have=false;
				for(int i=0;i<dicObj[partList[m_num].name].Count;i++){
					// A pooled copy is free once its z is more than loadAgainDistance behind the
					// player; the first free copy found is moved to the point, by world position.
					if(dicObj[partList[m_num].name][i].transform.position.z< Controller.instance.transform.position.z - loadAgainDistance){
						dicObj[partList[m_num].name][i].transform.localEulerAngles=partList[m_num].rotation;
						dicObj[partList[m_num].name][i].transform.position=partList[m_num].posititon+setSceneDistance;
						dicObj[partList[m_num].name][i].transform.localScale=partList[m_num].scale;
						if(isObs){
							Set_obstacle(m_num,i);
						}
						if(!isShowPortal){//如果不是显示状态，那么就需要。默认跑的场景，障碍都是要显示的
							nextRoadObj.Add(dicObj[partList[m_num].name][i]);
							nextRoadObj[nextRoadObj.Count-1].transform.position+=UnshowPos;
						}

						m_have=true;
						break;
					}
				}
				// No free copy was found: another one is loaded and instantiated, placed by
				// localPosition under its parent, and stays in the pool; the pass then waits a
				// frame.
				if(!m_have){
					UnityEngine.Object m_obj = Resources.Load(isObs?"Prefab/Obs_Prop_Monster/"+partList[m_num].name:"Prefab/Scene/"+partList[m_num].name,typeof(UnityEngine.Object));
					GameObject m_go = Instantiate(m_obj) as GameObject;
					m_go.transform.parent=isObs?obsAndProp_Transform:scene_Transform;
					m_go.transform.localEulerAngles=partList[m_num].rotation;
					m_go.transform.localPosition=partList[m_num].posititon+setSceneDistance;
					m_go.transform.localScale=partList[m_num].scale;
					dicObj[partList[m_num].name].Add(m_go);
					if(isObs){
						Set_obstacle(m_num,dicObj[partList[m_num].name].Count-1);
					}

					if(!isShowPortal){
						nextRoadObj.Add(dicObj[partList[m_num].name][dicObj[partList[m_num].name].Count-1]);
						nextRoadObj[nextRoadObj.Count-1].transform.position+=UnshowPos;
					}
					m_obj=null;
					m_go=null;
					yield return 0;
				}
			}
			m_num++;
		}
		// Every point was placed: the scenery pass records where the next road starts, sets
		// portal_y to 8 above the portal, and moves the tunnel away.
		if(m_num==partList.Count&&partList.Count!=0){
			if(!isObs){
				lastSceneObjPos+=theScenePart[m_num-1].posititon+new Vector3(0f,0f,195.6f);
				portal_y=portalObj.transform.position.y+8f;
				portalObj.transform.Find ("tunnel").transform.localPosition = UnshowPos;        //drop tunnel
			}
			partList.Clear();
		}else{
			// Otherwise only the last placed point is kept, at index 0; with isStarted, [P,a,b,c]
			// and c out of range, m_num stops at 3 and two removals leave [b,c], so the next pass
			// starts at c.
			while(m_num>1){
				partList.RemoveAt(0);
				m_num--;
			}
		}
		yield return 0;

		// Both passes reach this check after a one-frame wait; once both lists are empty, the next
		// road is offset, hidden and loaded through NewRoad.
		if(theScenePart.Count==0&&theObsPart.Count==0){
			setSceneDistance=new Vector3(lastSceneObjPos.x,portal_y,lastSceneObjPos.z);
			isShowPortal=false;
			NewRoad();
		}
	}

	/// <summary>
	/// m_num indexes theObsPart and m_which the pool copy; each monster component found gets its
	/// monsterId and is initialised, and jump items take their length and jump type from the
	/// layout, while other items keep the prefab's type.
	/// </summary>
	void Set_obstacle(int m_num,int m_which){
		if(obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<FlyMonsterControl>()!=null){
			obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<FlyMonsterControl>().monsterId=theObsPart[m_num].monsterId;
			obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<FlyMonsterControl>().InitMonster();
		}
		if(obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<MonsterControl>()!=null){
			obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<MonsterControl>().monsterId=theObsPart[m_num].monsterId;
			obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<MonsterControl>().InitMonster();
		}
		if(obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<Item>()!=null){
			if(obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<Item>().typeItem==Item.TypeItem.itemJump1||obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<Item>().typeItem==Item.TypeItem.itemJump2||obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<Item>().typeItem==Item.TypeItem.itemJump3){
				obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<Item>().length=theObsPart[m_num].itemJumpLength;
				obsAndPropObj[theObsPart[m_num].name][m_which].transform.GetComponent<Item>().typeItem=theObsPart[m_num].typeItem;
			}
		}  
	}

	//当死亡，需要重新设置
	public void Reset(){
		isStarted=false;
		nowLevel = 0;
		setSceneDistance=Vector3.zero;
		lastSceneObjPos=Vector3.zero;
		isFirst=true;
		reScene=0;

		SetAllPos ();
		gameProgress=1;
		whichRoad=0;
		isShowPortal = true;
		NewRoad();			
	}
	void SetAllPos(){
		for(int a=0;a<obsAndProp_Transform.childCount;a++){
			obsAndProp_Transform.transform.GetChild(a).transform.position = clonePos;
		}
		for(int a=0;a<scene_Transform.childCount;a++){
			scene_Transform.transform.GetChild(a).transform.position = clonePos;
		}
	}
}

/// <summary>
/// One placement record, used for both scenery and obstacle layouts; its position is relative to
/// its road, and monsterId, itemJumpLength and typeItem are read only by Set_obstacle.
/// </summary>
public class TheScenePart{
	public string name;
	public Vector3 posititon,rotation,scale;

	public int monsterId;
	public float itemJumpLength;
	public Item.TypeItem typeItem;
}
