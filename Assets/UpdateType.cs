/*
 * Holds integer event ids grouped in blocks of a million, with the leading digits following the
 * name prefixes: 1 general, 2 run, 3 weapon, 4 hero, 5 task, 6 achievement, 7 FUBEN, 8 shop, 9
 * ladder, 10 equipment, 11 battle, 12 start, 13 pet and 14 mount.
 */
using UnityEngine;

public class UpdateType{
	public const int REWARD_UPDATE = 1000001;
	public const int GROUND_CHANGE = 1000002;
	public const int SHOW_HIDE_BOTTOMBAR = 1000003;
	public const int OPEN_VIEW = 1000004;

	public const int START_RUN=2000001;
	public const int GAME_END=2000002;
	public const int GAMEOVER=2000003;

	public const int ROLE_WEAPON_TITLE_BAR=3000004;
	public const int REFRESH_WEAPON=3000005;

	public const int NEW_HERO=4000001;
	public const int FOCUS_HERO_CHANGE=4000002;
	public const int ROLE_HERO_TITLE_BAR=4000004;
	public const int HERO_CHALLENGE_TITLE=4000005;
	/// <summary>
	/// AlertType also defines CHIPS_LESS, as 403.
	/// </summary>
	public const int CHIPS_LESS =4000006;

	public const int ROLE_MOUNT_TITLE_BAR=14000001;
	
	public const int TASK_COMPLETE=5000001;
	public const int TASK_TASK_TITLE_BAR=5000003;

	public const int TASK_ACHIEVEMENT_TITLE_BAR=6000002;

	public const int FUBEN_VIEW=7000001;	
	public const int FUBEN_RUNBUSINESS_TITLE_BAR=7000002;
	public const int FUBEN_FUBEN_TITLE_BAR=7000003;
	public const int FUBEN_ELITE_TITLE_BAR=7000004;
	public const int FUBEN_INTRO_TITLE_BAR=7000005;
	/// <summary>
	/// JOIN_UNION through WARN_JOIN_UNION_FIRST share their names with AlertType but not their
	/// values; PAY_GOSTJADE_REFRESH_GOLD also comes before PAY_GOSTJADE_START_RUN_BUSINESS here,
	/// while AlertType numbers the two the other way round.
	/// </summary>
	public const int JOIN_UNION=7000006;
	public const int CHANGE_UNION=7000007;
	public const int PAY_GOSTJADE_REFRESH_GOLD=7000008;
	public const int PAY_GOSTJADE_START_RUN_BUSINESS=7000009;
	public const int WARN_JOIN_UNION_FIRST=70000010;//加入工会提示语句
	
	public const int SHOP_GIFT=8000001;	
	public const int SHOP_GIFT_BAG_TITLE_BAR=8000002;
	public const int SHOP_BOX_TITLE_BAR=8000003;
	public const int SHOP_COIN_TITLE_BAR=8000004;
	public const int SHOP_GOSTJADE_TITLE_BAR=8000005;
	/// <summary>
	/// AlertType uses these names too, as 402 and 301.
	/// </summary>
	public const int BUY_GOSTJADE=8000006;
	public const int GO_SHOP_BUY_GOLD=8000007;

	public const int LADDER_TITLE_BAR=9000004;

	public const int ROLE_EQUIPMENT_TITLE_BAR=10000001;
	public const int REFRESH_EQUIPMENT=10000002;
	
	public const int BATTLE_RIGHT=11000001;//là price prop的字典，需要什么数据另外再设置
	public const int BATTLE_RIGHT_BUFF=11000002;
	
	public const int BATTLE_LIFE=11000003;
	public const int BATTLE_ENERGY=11000004;
	public const int BATTLE_COIN=11000005;
	public const int BATTLE_HUNYU=11000006;
	public const int SCORE=11000007;
	
	public const int ENTER_PORTAL=11000008;
	public const int OUT_PORTAL=11000009;
	
	public const int ADD_DOUBLE=11000010;
	public const int CANCEL_DOUBLE=11000011;
	
	public const int BATTLE_RIGHT_LADDER=11000012;
	public const int ISADDSCO = 11000013;
	public const int ISADDGOLD =11000014;

	public const int RELIFEEN = 11000015;
	public const int DIFFUP = 11000016;

	public const int START=12000001;
	
	public const int PET_MESSAGE=13000001;
	public const int PET_MESSAGE_T=13000002;
}
