/*
 * Holds string keys, each using its own name as value and prefixed by its group (MAIN_, ROLE_,
 * TASK_, FUBEN_, SHOP_), so all values are distinct and a stored string matches its constant's
 * name.
 */
using UnityEngine;

public class StageType {
	public const string MAIN_ROLE = "MAIN_ROLE";
	public const string MAIN_TASK = "MAIN_TASK";
	public const string MAIN_FUBEN = "MAIN_FUBEN";
	public const string MAIN_SHOP = "MAIN_SHOP";
	
	public const string ROLE_HERO = "ROLE_HERO";
	public const string ROLE_WEAPON = "ROLE_WEAPON";
	public const string ROLE_EQUIP = "ROLE_EQUIP";
	public const string ROLE_MOUNT = "ROLE_MOUNT";
	
	public const string TASK_TASK = "TASK_TASK";
	public const string TASK_ACHIEVEMENT = "TASK_ACHIEVEMENT";

	public const string FUBEN_ELITE = "FUBEN_ELITE";
	public const string FUBEN_UNION = "FUBEN_UNION";
	public const string FUBEN_RUN_BUSINESS = "FUBEN_RUN_BUSINESS";
	public const string FUBEN_INTRO="FUBEN_INTRO";
	
	public const string SHOP_GIFT_BAG = "SHOP_GIFT_BAG";
	public const string SHOP_BOX = "SHOP_BOX";
	public const string SHOP_GOLD = "SHOP_GOLD";
	public const string SHOP_GOSTJADE = "SHOP_GOSTJADE";
}
