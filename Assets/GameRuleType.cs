/*
 * Integer keys for rows of the "GameRule" config table; SceneCreateScript passes them to
 * GetDicitonaryData("GameRule", key) and reads ruleValue from the GameRule it returns. The keys
 * fall in three blocks: 1001–1022, 2001–2017 and 7001–7008.
 */
using UnityEngine;

public class GameRuleType:MonoBehaviour {
	public const int INS_GOLD=1001;
	public const int INS_GOSTJADE=1002;
	public const int MAX_NAME_LENGTH=1003;
	public const int WALL_HIGH=1004;
	public const int SUPER_LIFE_INIT=1005;
	public const int ATK_DISTANCE=1006;
	public const int RELIVE_TIME=1007;
	public const int BATTLE_TIME=1008;
	public const int BATTLE_ADDSCORE=1009;
	public const int ATK_TIME=1010;
	public const int FIRE_TOUCH=1011;
	public const int SCORE_ADD=1012;
	public const int LIFE_ADD=1013;
	public const int GOLD_ADD=1014;

	public const int FLY_TIME=1015;
	public const int FIRE_TIME=1016;
	public const int COMBO_TIME=1017;
	public const int GOLD_HAND_TIME=1018;
	public const int PROTECT_TIME=1019;
	public const int TEXT_TIME=1020;

	public const int HUNYU_TO_COIN=1021;

	public const int RELIVE_COIN=1022;

	/// <summary>
	/// In SceneCreateScript, LOAD_ROAD_DIS sets how far ahead of the player layout points are
	/// placed, and LOAD_AGAIN_DIS sets how far behind the player a pooled object must be before it
	/// is reused.
	/// </summary>
	public const int LOAD_ROAD_DIS=2001;
	public const int LOAD_OBS_DIS=2002;
	public const int LOAD_AGAIN_DIS = 2003;
	public const int PORTAL_NUM = 2004;
	public const int CHECK_CREATE_SCENE = 2005;
	public const int SUPER_JUMP_HIGH_1 = 2006;
	public const int SUPER_JUMP_HIGH_2 = 2007;
	
	public const int SUPER_JUMP_HIGH_3 = 2008;
	
	public const int SUPER_JUMP_LEN_1 = 2009;
	
	public const int SUPER_JUMP_LEN_2 = 2010;
	
	public const int SUPER_JUMP_LEN_3 = 2011;
	
	public const int JUMP_WIDTH = 2012;
	
	public const int SUPER_JUMP_HIGH_MAX = 2013;
	
	public const int SUPER_JUMP_WIDTH = 2014;
	
	public const int SUPER_JUMP_HIGHT = 2015;
	
	public const int GOLD_BAG_NUM = 2016;
	
	/// <summary>
	/// Its ruleValue, cast to int, is compared with PvePrefab.id to choose which loaded prefab
	/// supplies the portal object.
	/// </summary>
	public const int PORTAL_ID = 2017;
	
	public const int RUNBUSINESS_CHANGE_UNION_GOSTJADE=7001;//转派工会消耗的宝玉
	public const int RUNBUSINESS_BASE_GOLD=7002;//基本金币奖励
	public const int RUNBUSINESS_MAX_GOLD=7003;//商会最大累积金币
	public const int RUNBUSINESS_REFRESH_GOLD=7004;//刷新商会花费的宝玉
	public const int RUNBUSINESS_BUY_GOLD_COST_GOSTJADE=7005;//瞬间获得商会金币花费的宝玉
	public const int RUNBUSINESS_BASE_NUM=7006;//商会一天内基本次数
	public const int RUNBUSINESS_FIRST_RECHARGE_ADD_NUM=7007;//首次充值后增加商会次数
	public const int RUNBUSINESS_PAY_GOSTJADE_RUN_BUSINESS=7008;//花费宝玉直接开始商会的花费

}
