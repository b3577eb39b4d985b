/*
 * Holds resource paths for UI prefabs, in the same form SceneCreateScript passes to
 * Resources.Load: relative to a Resources folder, separated by slashes and without a file
 * extension. Each path is Prefab/Ui/, then a feature folder, then the prefab name.
 */
using UnityEngine;

public class ViewType  {
	/// <summary>
	/// As load paths, the values must match the stored file names, which do not always follow the
	/// constant names; MAIN_TOP_CENTER, for example, loads mainCenter.
	/// </summary>
	public const string MAIN_TOP_LEFT = "Prefab/Ui/Main/mainTopLeft";
	public const string MAIN_TOP_RIGHT= "Prefab/Ui/Main/mainTopRight";
	public const string MAIN_TOP_CENTER = "Prefab/Ui/Main/mainCenter";
	public const string MAIN_BOTTOM_BAR = "Prefab/Ui/Main/mainBottonBar";
	public const string MAIN_TITLE_BAR = "Prefab/Ui/Main/mainTitleBar";
	public const string NOTICE_VIEW = "Prefab/Ui/Main/notice";
	
	public const string WEAPON_INFO = "Prefab/Ui/Weapon/weaponInfo";
	
	//武器共用正序
	public const string WEAPON_VIEW="Prefab/Ui/Weapon/weaponView";
	//武器滚动器
	public const string WEAPON_VIEW_SCROLL="Prefab/Ui/Weapon/scrollRect";
	
	//英雄共用正序
	public const string HERO_VIEW="Prefab/Ui/Hero/heroList";
	//英雄信息
	public const string HERO_INFO_VIEW="Prefab/Ui/Hero/heroInfoView";
	//英雄挑战
	public const string HERO_CHALLENGE = "Prefab/Ui/HeroChallenge/heroChallenge";
	
	//任务界面
	public const string TASK_VIEW="Prefab/Ui/Task/taskView";
	
	//蜀山梯界面
	public const string LADDER_LADDERLIST = "Prefab/Ui/Ladder/ladderList";
	//上升排名奖励
	public const string RISE_REWARD = "Prefab/Ui/Ladder/riseReward";
	//新纪录奖励
	public const string NEW_REWARD = "Prefab/Ui/Ladder/newRecord";
	
	//商店宝箱界面
	public const string SHOP_BOX = "Prefab/Ui/Shop/shopBox";
	//商店铜钱界面
	public const string SHOP_COIN = "Prefab/Ui/Shop/shopCoin";
	//商店获取魂玉界面
	public const string SHOP_HUNYU = "Prefab/Ui/Shop/shopHunyu";
	//商店礼包界面
	public const string SHOP_PRESENT = "Prefab/Ui/Shop/shopPresent";
	//礼包详情界面
	public const string PRESENT_OPEN = "Prefab/Ui/Shop/presentOpen";

	//任务成就界面
	public const string TASK_ACHIEVEMENT = "Prefab/Ui/Task/achievementView";
	
	/// <summary>
	/// Battle HUD prefabs; the file names differ from the constant names, for example
	/// BATTLE_TITLE_BAR loads battleTopCenterBar and LIFEENERGY loads playerStatus.
	/// </summary>
	public const string BATTLE_BOTTOM_BAR = "Prefab/Ui/Battle/battleBottomCenterBar";
	public const string BATTLE_TOP_LEFT = "Prefab/Ui/Battle/battleTopLeftBar";
	public const string BATTLE_TOP_RIGHT= "Prefab/Ui/Battle/battleTopRightBar";
	public const string BATTLE_TITLE_BAR = "Prefab/Ui/Battle/battleTopCenterBar";
	public const string GAME_PAUSE="Prefab/Ui/Battle/gamePause";
	public const string RELIVE="Prefab/Ui/Battle/Relive";
	public const string LIFEENERGY="Prefab/Ui/Battle/playerStatus";
	
	//装备共用正序
	public const string EQUIPMENT_VIEW="Prefab/Ui/Equipment/equipmentView";
	//装备信息
	public const string EQUIPMENT_INFO_VIEW="Prefab/Ui/Equipment/equipmentInfoView";
	//装备滚动器
	public const string EQUIPMENT_VIEW_SCROLL="Prefab/Ui/Equipment/scrollRect";

	public const string FUBEN_ELITE="Prefab/Ui/FuBen/elite";
	public const string FUBEN_UNION="Prefab/Ui/FuBen/union";
	public const string FUBEN_INTRO="Prefab/Ui/FuBen/worldIntro";
	public const string FUBEN_RUN_BUSINESS="Prefab/Ui/FuBen/business";
	public const string GUIDE="Prefab/Ui/Guide/guide";
	
	//宠物
	public const string PET_VIEW="Prefab/Ui/Pet/PetView";
	public const string PET_INFO="Prefab/Ui/Pet/petInfo";
	//宠物滚动器
	public const string PET_VIEW_SCROLL="Prefab/Ui/Pet/scrollRect";
}
