/*
 * Applies one reward, given as JSON with integer "type" and "count" fields, to
 * AllPlayerDataHandleScript's player data by adding count to the matching stat. The constructor
 * applies it at once unless autoInBag is false, and isInBag lets InBag take effect only once per
 * Reward. Gold, jade and tickets also accumulate in add_gold, add_jade and add_tickets; other
 * types change only player data, and an unknown type is ignored.
 */
using UnityEngine;
using LitJson;

public class Reward
{
    bool isInBag = false;

    public string rewardStr_json = string.Empty;
    public int add_gold;
    public int add_jade;
    public int add_tickets;

    public Reward(string str_json, bool flyText = false, bool autoInBag = true)
    {
        rewardStr_json = str_json;

        if (autoInBag) InBag();
        if (flyText) FlyText();

    }

    public void InBag()
    {
        // The flag is set before parsing, so JSON that lacks a field throws here and still counts
        // as applied.
        if (isInBag == true) return;
        else isInBag = true;

        JsonData jd = JsonMapper.ToObject(rewardStr_json);
        if (!jd.ContainsKey("type") || !jd.ContainsKey("count"))
        {
            throw new System.Exception("缺少字段!");
        }

        // count is added as is, so a negative value subtracts: {"type": RewardType.GOLD, "count":
        // 50} adds 50 to gold and to add_gold, while a count of -30 takes 30 away.
        int count = (int)jd["count"];
        switch ((int)jd["type"])
        {
            case RewardType.GOLD: //金币
                AllPlayerDataHandleScript.instance.playerData.Set_gold(AllPlayerDataHandleScript.instance.playerData.gold + count);
                add_gold += count;
                break;
            case RewardType.GOST_JADE: //宝玉
                AllPlayerDataHandleScript.instance.playerData.Set_gostJade(AllPlayerDataHandleScript.instance.playerData.gostJade + count);
                add_jade += count;
                break;
            case RewardType.EQUIP_TICKETS: //抽奖券
                AllPlayerDataHandleScript.instance.playerData.Set_equipmentTickets(AllPlayerDataHandleScript.instance.playerData.equipmentTickets + count);
                add_tickets += count;
                break;
            case RewardType.CHIPS: //碎片
                AllPlayerDataHandleScript.instance.playerData.Set_chips(AllPlayerDataHandleScript.instance.playerData.chips + count);
                break;
            case RewardType.TRY_TRAIN://培养卡
                AllPlayerDataHandleScript.instance.playerData.Set_tryTrain(AllPlayerDataHandleScript.instance.playerData.tryTrain + count);
                break;
            case RewardType.RUN_NUM://兴承业
                AllPlayerDataHandleScript.instance.playerData.Set_runBusinessNum(AllPlayerDataHandleScript.instance.playerData.runBusinessNum + count);
                break;
            case RewardType.MULTIPLE_REFRESH:
                AllPlayerDataHandleScript.instance.playerData.Set_surplusRefresh(AllPlayerDataHandleScript.instance.playerData.surplusRefresh+count);
                break;
            case RewardType.INTEGRAL_ADD://积分
                AllPlayerDataHandleScript.instance.playerData.Set_scoreLevelAdd(AllPlayerDataHandleScript.instance.playerData.scoreLevelAdd + count);
                break;
            case RewardType.LIFE_ADD://血量
                AllPlayerDataHandleScript.instance.playerData.Set_lifeAdd(AllPlayerDataHandleScript.instance.playerData.lifeAdd + count);
                break;
            case RewardType.GOLD_ADD://金币
                AllPlayerDataHandleScript.instance.playerData.Set_goldAdd(AllPlayerDataHandleScript.instance.playerData.goldAdd + count);
                break;
            default:
                break;
        }


    }

    public void FlyText()
    {

    }
}
