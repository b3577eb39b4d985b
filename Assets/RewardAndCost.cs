/*
 * Static helpers for reward and cost JSON with "type" and "count" fields. CheckEnough tests
 * whether adding count to the player's current amount of that resource stays above -1, optionally
 * raising a notice alert, so costs are written as negative counts. GetGameSources looks up the
 * GameSources config row keyed by the type.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class RewardAndCost : MonoBehaviour
{

    static void BuyZuanshi(bool flag,bool check)
    {

        if(flag)
        {
            
        }
    }


    /// <summary>
    /// 检测是否满足玩家的数量要求 可选择是否弹窗
    /// </summary>
    /// <param name="checkReward_json"></param>
    /// <param name="alert"></param>
    /// <returns></returns>
    public static bool CheckEnough(string checkReward_json,bool alert=false)
    {
        // Returns true only when current + count > -1 for one of the seven listed types. For
        // example, 100 gold with count -150 gives -50, so it returns false and, with alert set,
        // stores GO_SHOP_BUY_GOLD and opens the notice prefab. Missing fields and unlisted types
        // return false without an alert.
        JsonData jd = JsonMapper.ToObject(checkReward_json);
        //缺少字段
        if (!jd.ContainsKey("type") || !jd.ContainsKey("count"))
        {
            return false;
        }

        if(jd.ContainsKey("id"))
        {
        }

        int count = (int)jd["count"];
        switch ((int)jd["type"])
        {
            case RewardType.GOLD: //金币
                if (AllPlayerDataHandleScript.instance.playerData.gold + count > -1) return true;
                else
                {
                    if (alert)
                    {
                        AllPlayerDataHandleScript.instance.Set_alertType(AlertType.GO_SHOP_BUY_GOLD);
                        GameManager.instance.OpenAlert("Prefab/Ui/Main/notice");
                    }
                }
                break;
            case RewardType.GOST_JADE: //宝玉
                if (AllPlayerDataHandleScript.instance.playerData.gostJade + count > -1) return true;
                else
                {
                    if (alert)
                    {
                        AllPlayerDataHandleScript.instance.Set_alertType(AlertType.BUY_GOSTJADE);
                        GameManager.instance.OpenAlert("Prefab/Ui/Main/notice");
                    }
                }
                break;
            case RewardType.EQUIP_TICKETS: //抽奖券
                if (AllPlayerDataHandleScript.instance.playerData.equipmentTickets + count > -1) return true;
                else
                {
                    if (alert)
                    {
                        AllPlayerDataHandleScript.instance.Set_alertType(AlertType.COLLECT_EQUITMENT_TICKETS);
                        GameManager.instance.OpenAlert("Prefab/Ui/Main/notice");
                    }
                }
                break;
            case RewardType.CHIPS: //碎片
                if (AllPlayerDataHandleScript.instance.playerData.chips + count > -1) return true;
                else
                {
                    if (alert)
                    {
                        AllPlayerDataHandleScript.instance.Set_alertType(AlertType.CHIPS_LESS);
                        GameManager.instance.OpenAlert("Prefab/Ui/Main/notice");
                    }
                }
                break;
            case RewardType.RUN_NUM: //兴承业
                if (AllPlayerDataHandleScript.instance.playerData.runBusinessNum + count > -1) return true;
                else
                {
                    if (alert)
                    {
                        AllPlayerDataHandleScript.instance.Set_alertType(AlertType.PAY_GOSTJADE_START_RUN_BUSINESS);
                        GameManager.instance.OpenAlert("Prefab/Ui/Main/notice");
                    }
                }
                break;
            case RewardType.MULTIPLE_REFRESH:
                if (AllPlayerDataHandleScript.instance.playerData.surplusRefresh + count > -1) return true;
                else
                {
                    if (alert)
                    {
                        AllPlayerDataHandleScript.instance.Set_alertType(AlertType.PAY_GOSTJADE_REFRESH_GOLD);
                        GameManager.instance.OpenAlert("Prefab/Ui/Main/notice");
                    }
                }
                break;
            case RewardType.PLAYER_LEVEL:
                //等级
                if (AllPlayerDataHandleScript.instance.playerData.level + count > -1) return true;
                else
                {
                    if (alert)
                    {
                        AllPlayerDataHandleScript.instance.Set_alertType(AlertType.LEVEL_LESS);
                        GameManager.instance.OpenAlert("Prefab/Ui/Main/notice");
                    }
                }
                break;
            default:
                return false;
        }
        // Reached after a failed check in any listed case.
        return false;
    }


    public static string GetTextFromReward(Reward reward)
    {

        JsonData jd = JsonMapper.ToObject(reward.rewardStr_json);
        //缺少字段
        if (jd.ContainsKey("type") && !jd.ContainsKey("count"))
        {
            return null;
        }

        return null;
    }

    public static string GetTextFromReward(string rewardStr_json)
    {
        JsonData jd = JsonMapper.ToObject(rewardStr_json);

        string text = string.Empty;

        switch ((int)jd["type"])
        {
            case RewardType.GOLD: //金币
                break;
            default:
                break;
        }
        return text;
    }
    /// <summary>
    /// Returns null both when the table has no row for id and when the row is not a GameSources.
    /// </summary>
    public static GameSources GetGameSources(int id)
    {
        System.Object row = AllConfDataHandleScript.instance.GetDicitonaryData("GameSources", id);
        if(row==null)
        {
            return null;
        }
        else
        {
            return row as GameSources;
        }
    }
    /// <summary>
    /// Looks up the row for "type" once. Returns null rather than an empty list when nothing
    /// matched.
    /// </summary>
    public static List<GameSources> GetGameSources(string rewardStr_json)
    {
        JsonData jd = JsonMapper.ToObject(rewardStr_json);

        List<GameSources> sources = new List<GameSources>();

        // Only the type picks the source; count and any other fields are ignored.
        GameSources gameSources = GetGameSources((int)jd["type"]);
        if (gameSources != null)
        {
            sources.Add(gameSources);
        }

        if(sources.Count>0)
        {
            return sources;
        }
        return null;
    }
    public static List<GameSources> GetGameSources(Reward reward)
    {
        return null;
    }



}
