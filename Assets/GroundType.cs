/*
 * Holds nine string keys; all but LADDERLIST_VIEW use their own name as value, so comparisons
 * should use the constant rather than retype the name.
 */
using UnityEngine;

public class GroundType {
	public const string MAIN_VIEW = "MAIN_VIEW";
	public const string ROLE_VIEW = "ROLE_VIEW";
	public const string TASK_VIEW = "TASK_VIEW";
	public const string SHOP_VIEW = "SHOP_VIEW";
	public const string HERO_INFO_VIEW = "HERO_INFO_VIEW";
	public const string LADDERLIST_VIEW= "LIDDERLIST_VIEW";
	public const string FUBEN_VIEW="FUBEN_VIEW";
	public const string BATTLE_VIEW="BATTLE_VIEW";
	public const string SHOP_GOSTJADE_VIEW="SHOP_GOSTJADE_VIEW";
}
