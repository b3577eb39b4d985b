/*
 * Holds integer ids as constants, grouped by hundreds (301, 401–404, 701–706, 801–805, 901–903)
 * plus 1001.
 */
using UnityEngine;

public class AlertType {
	public const int GO_SHOP_BUY_GOLD = 301;
	public const int LEVEL_LESS = 401;
	public const int BUY_GOSTJADE = 402;
	public const int CHIPS_LESS = 403;
	public const int UNLOCK_HERO_SUCCESS = 404;
	/// <summary>
	/// JOIN_UNION, CHANGE_UNION, CHIPS_LESS and five more names also appear in UpdateType with
	/// other values (701 here, 7000006 there), so an id from one class does not match the other.
	/// </summary>
	public const int JOIN_UNION = 701;
	public const int CHANGE_UNION = 702;
	public const int PAY_GOSTJADE_START_RUN_BUSINESS = 703;
	public const int PAY_GOSTJADE_REFRESH_GOLD = 704;
	public const int WARN_JOIN_UNION_FIRST=705;//加入工会提示语句
	public const int WARN_JOIN_UNION_AFTER = 706;
	public const int BUY_GOLD_SUCCESS = 801;
	public const int BUY_BOX_SUCCESS = 802;
	public const int PAY_GOSTJADE_BUY_LEVEL = 803;
	public const int GET_FIRST_TOPUP = 804;
	public const int BUY_LEVEL_SUCCESS = 805;
	
	public const int NEW_CHALLENGE = 901;
	
	public const int ADD_LEVEL = 902;

	public const int NEW_SCORE = 903;

	public const int COLLECT_EQUITMENT_TICKETS = 1001;
}
