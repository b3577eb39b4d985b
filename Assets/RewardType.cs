/*
 * Numbers reward kinds 1 through 11, one int constant each, so a reward kind can be stored and
 * compared as a plain int.
 */
using UnityEngine;

public class RewardType {
	public const int GOLD			= 1;
	public const int GOST_JADE		= 2;
	public const int EQUIP_TICKETS	= 3;
	public const int CHIPS			= 4;
	public const int TRY_TRAIN		= 5;
	public const int RUN_NUM		= 6;
	public const int MULTIPLE_REFRESH		= 7;
	public const int INTEGRAL_ADD		= 8;
	public const int LIFE_ADD		= 9;
	public const int GOLD_ADD		= 10;
	public const int PLAYER_LEVEL	= 11;
}
