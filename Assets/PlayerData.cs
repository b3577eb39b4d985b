/*
 * Holds one player's progress and currency values behind public getters and per-field setters, and
 * persists the whole object as JSON in PlayerPrefs through LitJson. load returns a defaulted
 * instance when no saved entry exists, and otherwise deserializes the stored string. save
 * serializes the object and writes it out. Only Set_maxScore saves on its own, so other changes
 * reach storage only when save is called, directly or through Set_maxScore.
 */
using UnityEngine;
using LitJson;

public class PlayerData {
	public bool newbieGuide{
		get;
		private set;
	}
	public int playerID{
		get;
		private set;
	}
	public int level{
		get;
		private set;
	}
	public int maxScore{
		get;
		private set;
	}
	//当局分数
	public int nowScore{
		get;
		private set;
	}
	public int gold{
		get;
		private set;
	}
	public int gostJade{
		get;
		private set;
	}
	public int equipmentTickets{
		get;
		private set;
	}
	public int chips{
		get;
		private set;
	}
	public int tryTrain{
		get;
		private set;
	}
	public int runBusinessNum{
		get;
		private set;
	}
	public int multipleRefresh{
		get;
		private set;
	}
	public int surplusRefresh{
		get;
		private set;
	}
	public int lifeAdd{
		get;
		private set;
	}
	public int goldAdd{
		get;
		private set;
	}
	public int scoreAdd{
		get;
		private set;
	}
	public int scoreLevelAdd{
		get;
		private set;
	}
	public bool hasChangeUnion{
		get;
		private set;
	}
	public bool hasMultipleRefresh{
		get;
		private set;
	}
	public bool hasFirstTopUp{
		get;
		private set;
	}
	public int ladderId{
		get;
		private set;
	}
	public int ladderMemberId{
		get;
		private set;
	}
	public int unionId{
		get;
		private set;
	}
	public int openBoxHistoryNum{
		get;
		private set;
	}
	public int maxComco{
		get;
		private set;
	}
	public string memberId;//玩家米米号
	//数据初始化
	public void InitData()
	{
		// tryTrain and runBusinessNum are not set here and keep their default of 0.
		Set_playerID (1);
		Set_NewbieGuide (true);
		Set_level (1);
		Set_gold (100);
		Set_goldAdd (0);
		Set_lifeAdd (0);
		Set_scoreAdd (0);
		Set_gostJade (0);
		Set_chips (0);
		Set_hasChangeUnion (false);
		Set_hasMultipleRefresh (false);
		Set_hasFirstTopUp (false);
		Set_multipleRefresh (2);
		Set_equipmentTickets (0);
		Set_maxComco (0);
		Set_ladderId (1);
		Set_scoreLevelAdd (0);
		Set_ladderMemberId (21);
		Set_nowScore (0);
		Set_unionId (0);
		// Passing false resets the count to 0 instead of adding one.
		Set_openBoxHistoryNum (false);
		Set_surplusRefresh (5);
		// This call comes last, so its save writes the object only after every other default is in
		// place.
		Set_maxScore (0);
	}
	public void Set_playerID(int m_value)
	{
		playerID = m_value;
	}
	public void Set_level(int m_value)
	{
		level = m_value;
	}
	public void Set_maxScore(int m_value)
	{
		maxScore = m_value;
		save ();
	}
	public void Set_nowScore(int m_value)
	{
		nowScore = m_value;
	}
	public void Set_gold(int m_value)
	{
		gold = m_value;
	}
	public void Set_gostJade(int m_value)
	{
		gostJade = m_value;
	}
	public void Set_equipmentTickets(int m_value)
	{
		equipmentTickets = m_value;
	}
	public void Set_chips(int m_value)
	{
		chips = m_value;
	}
	public void Set_tryTrain(int m_value)
	{
		tryTrain = m_value;
	}
	public void Set_NewbieGuide(bool m_value)
	{
		newbieGuide = m_value;
	}
	public void Set_runBusinessNum(int m_value)
	{
		runBusinessNum = m_value;
	}
	public void Set_multipleRefresh(int m_value)
	{
		multipleRefresh = m_value;
	}
	public void Set_surplusRefresh(int m_value)
	{
		surplusRefresh = m_value;
	}
	public void Set_lifeAdd(int m_value)
	{
		lifeAdd = m_value;
	}
	public void Set_goldAdd(int m_value)
	{
		goldAdd = m_value;
	}
	public void Set_scoreAdd(int m_value)
	{
		scoreAdd = m_value;
	}
	public void Set_scoreLevelAdd(int m_value)
	{
		scoreLevelAdd = m_value;
	}
	public void Set_ladderId(int m_value)
	{
		ladderId = m_value;
	}
	public void Set_ladderMemberId(int m_value)
	{
		ladderMemberId = m_value;
	}
	public void Set_unionId(int m_value)
	{
		unionId = m_value;
	}
	public void Set_hasChangeUnion(bool m_value)
	{
		hasChangeUnion = m_value;
	}
	public void Set_hasMultipleRefresh(bool m_value)
	{
		hasMultipleRefresh = m_value;
	}
	public void Set_hasFirstTopUp(bool m_value)
	{
		hasFirstTopUp = m_value;
	}
	/// <summary>
	/// This is not a plain setter: the default call adds one to the count, and false resets it to
	/// 0.
	/// </summary>
	public void Set_openBoxHistoryNum(bool add = true)
	{
		if (add) {
			openBoxHistoryNum ++;		
		} else {
			openBoxHistoryNum = 0;
		}

	}
	public void Set_maxComco(int m_value)
	{
		maxComco = m_value;
	}
	//加载数据
	public static PlayerData load()
	{
		PlayerData playerData;
		// Loading and saving both use this single key, so one PlayerPrefs store holds one saved
		// player.
		if (!PlayerPrefs.HasKey("data.jigong"))
		{
			playerData = new PlayerData();
			playerData.InitData();
		}
		else
		{
			string jsonContent = PlayerPrefs.GetString("data.jigong");
			playerData = JsonMapper.ToObject<PlayerData>(jsonContent);
		}
		return playerData;
	}
	
	//保存数据
	public void save()
	{
		PlayerPrefs.SetString("data.jigong", JsonMapper.ToJson(this));
		// Flushing here writes the data at once instead of leaving it until the application quits.
		PlayerPrefs.Save();
	}
}
