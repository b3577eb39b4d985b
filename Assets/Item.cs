/*
 * Applies a touched item's effect, chosen by its type, to the player, the saved counts and the
 * battle view, then parks the item at SceneCreateScript's clonePos; obstacles and any unlisted
 * type change nothing, and the portal is left in place. Durations and jump heights are read from
 * the GameRule config through RuleValue. Two coroutines run on the item: ComboOver cancels the
 * combo bonus once the combo time has passed, and OutPortal ends the portal state once the
 * player's z reaches setSceneDistance.z.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Every pickup, obstacle and the portal carry this; CheckCollider calls ItemGet when the player touches it.
/// </summary>
public class Item : MonoBehaviour
{
	public enum TypeItem
	{
		obstacle,
		gold,
		gostJade,
		energy,
		fire,
		jumpDouble,
		umbrella,
		alchemy,
		sprint,
		combo,
		itemJump1,
		itemJump2,
		itemJump3,
		portal
	}

	public TypeItem typeItem;
	[HideInInspector]
	public float length;
	[HideInInspector]
	public bool useAbsorb;

	public void ItemGet()
	{
		Controller controller = Controller.instance;
		BattleTopCenterView battle = PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>();
		switch(typeItem)
		{
		case TypeItem.gold:
			AllPlayerDataHandleScript.instance.Set_getGoldNum();
			break;
		case TypeItem.gostJade:
			AllPlayerDataHandleScript.instance.Set_getGostJadeNum();
			break;
		case TypeItem.energy:
			controller.energy++;
			battle.LifeSingleUpdate(UpdateType.BATTLE_ENERGY);
			break;
		case TypeItem.fire:
			controller.UseTempStata(Controller.TempState.fire, RuleValue(GameRuleType.FIRE_TIME));
			break;
		case TypeItem.jumpDouble:
			controller.UseTempStata(Controller.TempState.jumpDouble, RuleValue(GameRuleType.FLY_TIME));
			break;
		case TypeItem.umbrella:
			controller.UseTempStata(Controller.TempState.umbrella, RuleValue(GameRuleType.PROTECT_TIME));
			break;
		case TypeItem.alchemy:
			controller.UseTempStata(Controller.TempState.alchemy, RuleValue(GameRuleType.GOLD_HAND_TIME));
			break;
		case TypeItem.sprint:
			controller.animatorManager.animationHandle = controller.animatorManager.Sprint;
			// Twice the normal speed, lasting the FLY_TIME rule value, the same duration
			// jumpDouble uses.
			controller.Sprint(AllPlayerDataHandleScript.instance.normalspeed * 2, RuleValue(GameRuleType.FLY_TIME));
			break;
		case TypeItem.combo:
			battle.SingleUpdate(UpdateType.ADD_DOUBLE, null);
			StartCoroutine(ComboOver(battle));
			break;
		case TypeItem.itemJump1:
		case TypeItem.itemJump2:
		case TypeItem.itemJump3:
			// Enum subtraction gives 0, 1 or 2, so itemJump3 reads rule SUPER_JUMP_HIGH_1 + 2;
			// this relies on the three height rules having consecutive ids. The cap is that height
			// above the player's current y.
			controller.maxHigh = controller.transform.position.y + RuleValue(GameRuleType.SUPER_JUMP_HIGH_1 + (typeItem - TypeItem.itemJump1));
			controller.SuperJump();
			break;
		case TypeItem.portal:
			controller.posS = SceneCreateScript.instance.gameProgress;
			AllPlayerDataHandleScript.instance.EnterPortalSetData();
			SceneCreateScript.instance.EnterPortalSet();
			AllPlayerDataHandleScript.instance.Set_onPortal(true);
			controller.animatorManager.animationHandle = controller.animatorManager.JumpInPortal;
			StartCoroutine(OutPortal(battle));
			// Returning here skips the move to clonePos, so the portal stays where it is.
			return;
		default:
			return;
		}
		transform.position = SceneCreateScript.instance.clonePos;
	}

	float RuleValue(int id)
	{
		return ((GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", id)).ruleValue;
	}

	IEnumerator ComboOver(BattleTopCenterView battle)
	{
		yield return new WaitForSeconds(RuleValue(GameRuleType.COMBO_TIME));
		battle.SingleUpdate(UpdateType.CANCEL_DOUBLE, null);
	}

	IEnumerator OutPortal(BattleTopCenterView battle)
	{
		// Checked once a frame, and setSceneDistance.z is read afresh each time.
		while(Controller.instance.transform.position.z < SceneCreateScript.instance.setSceneDistance.z)
		{
			yield return null;
		}
		AllPlayerDataHandleScript.instance.Set_onPortal(false);
		Controller.instance.animatorManager.animationHandle = Controller.instance.animatorManager.Run;
		battle.SingleUpdate(UpdateType.DIFFUP, null);
	}
}
