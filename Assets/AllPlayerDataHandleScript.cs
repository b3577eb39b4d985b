/*
 * Holds the player's run state (movement state, life, pause and portal flags, speeds and pickups
 * collected) plus the persistent PlayerData, behind a lazily created singleton. Properties have
 * private setters, so changes go through the Set_ methods, and changing life also refreshes the
 * battle view's life display. InitData applies defaults and loads PlayerData. Reset restores
 * counters and life for a revive, and EnterPortalSetData turns collected pickups into rewards.
 */
using UnityEngine;

public class AllPlayerDataHandleScript {

	//玩家数据
	public PlayerData playerData = new PlayerData();

	public enum PlayerState{
		Idle,	//静止
		Run,		//奔跑
		JumpInPortal,	//跳入时空隧道
		OnPortal,	//隧道中奔跑
		OutPortal,	//跳出时空隧道
		Relive		//复活
	}

	//玩家状态
	public PlayerState playerState { get; private set; }

	//玩家生命
	public  float playerLife { get; private set; }

	//游戏暂停
	public bool gamePause { get; private set; }
	//是否在传送门中
	public bool onPortal { get; private set; }
	//是否允许操作
	public bool canOperation { get; private set; }

	//玩家（sam）当前速度
	public float speed{ get; private set; }
	//玩家（sam）常速度
	public float normalspeed{ get; private set; }

	public bool loadingPlayerDataComplete{ get; private set; }

	//金币数量
	public int getGoldNum{ get; private set; }
	//魂玉数量
	public int getGostJadeNum{ get; private set; }

	//警告类型
	public int alertType{ get; private set; }

	//宝箱随机数id
	public int boxRandomId{ get; private set; }
	//是否是商店宝箱
	public bool isShopBox{ get; private set; }

	public AllPlayerDataHandleScript(){

	}

	#region instance
	private static AllPlayerDataHandleScript instance_ = null;
	
	/// <summary>
	/// The getter creates an instance on first use. Assigning null makes the next read create a
	/// fresh one.
	/// </summary>
	public static AllPlayerDataHandleScript instance {
		get {
			if (instance_ == null) {
				instance_ = new AllPlayerDataHandleScript ();
			}
			return instance_;
		}
		set {
			if (instance_ != null) {
				instance_ = null;
			}
			instance_ = value;
		}
	}
	#endregion

	//设置玩家数据
	public void InitData(){
		// Goes through the Set_ methods, so Set_playerLife needs the battle view to be registered
		// by this point.
		Set_playerState(PlayerState.Idle);

		Set_playerLife(3);
		Set_gamePause(false);
		Set_onPortal(false);
		Set_canOperation(false);

		Set_speed(11f);
		Set_normalspeed(12f);

		Set_loadingPlayerDataComplete(false);

		Set_getGoldNum(false);
		Set_getGostJadeNum(false);

		// The completion flag is cleared before the load and set only after PlayerData.load
		// returns.
		playerData = PlayerData.load();
		Set_loadingPlayerDataComplete(true);
	}

	//复活
	public void Reset(){
		Set_getGoldNum(false);
		Set_getGostJadeNum(false);

		playerData.Set_nowScore(0);

		// Life comes from the GameRule row SUPER_LIFE_INIT and is truncated to int, so a ruleValue
		// of 2.9 gives 2.
		Set_playerLife ((int)((GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.SUPER_LIFE_INIT)).ruleValue);

		loadingPlayerDataComplete = true;
		gamePause = false;
	}

	//当需要回到登陆界面需要重置数据
	public void OutGameSetData(){
	}

	public void Set_playerState(PlayerState m_value){
		playerState = m_value;
	}

	public void Set_playerLife(int m_value){
		playerLife = m_value;
		// Expects the view manager to hold a "BattleField" view carrying BattleTopCenterView.
		// Otherwise this line throws.
		PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_LIFE, null);
	}

	public void Set_gamePause(bool m_value){
		gamePause = m_value;
	}

	public void Set_onPortal(bool m_value){
		onPortal = m_value;
	}

	public void Set_canOperation(bool m_value){
		canOperation = m_value;
	}

	public void Set_speed(float m_value){
		speed = m_value;
	}

	public void Set_normalspeed(float m_value){
		normalspeed = m_value;
	}

	public void Set_loadingPlayerDataComplete(bool m_value){
		loadingPlayerDataComplete = m_value;
	}

	//设置警告类型
	public void Set_alertType(int m_value){
		alertType = m_value;
	}

	//设置宝箱随机数
	public void Set_boxRandom(int m_value, bool isShop){
		boxRandomId = m_value;
		isShopBox = isShop;
	}

	//设置获得的金币数量（金币，魂玉）
	public void Set_getGoldNum(bool add = true){
		// Each call with true adds one pickup, and false clears the count.
		if(add){
			getGoldNum += 1;
		}
		else{
			getGoldNum = 0;
		}
	}

	public void Set_getGostJadeNum(bool add = true){
		if(add){
			getGostJadeNum += 1;
		}
		else{
			getGostJadeNum = 0;
		}
	}

	//准备跳跃进传送门时设置数据
	public void EnterPortalSetData(){
		string rewardStr = string.Empty;

		//如果有获得的金币记得加入获得记录中
		if(getGoldNum > 0){
			// Builds JSON such as {"type":<gold type>,"count":5} for five coins, then zeroes the
			// counter so the same pickups are not rewarded twice.
			rewardStr = "{\"type\":" + RewardType.GOLD + ",\"count\":" + getGoldNum + "}";
			new Reward(rewardStr, false, true);
			getGoldNum = 0;
			rewardStr = string.Empty;
		}

		if(getGostJadeNum > 0){
			rewardStr = "{\"type\":" + RewardType.GOST_JADE + ",\"count\":" + getGostJadeNum + "}";
			new Reward(rewardStr, false, true);
			getGostJadeNum = 0;
			rewardStr = string.Empty;
		}
	}
}
