/*
 * Runs the top centre of the battle HUD. It turns kill events into a running score and a combo
 * chain, shows the score as digit sprites, plays a difficulty-up animation and mirrors life and
 * energy. SingleUpdate and LifeSingleUpdate are the entry points. Kills go through KillMonster,
 * which adds points, grows the combo count and redraws through RefreshAllItem. The combo window is
 * the Kills coroutine; the double effect holds the chain open until CANCEL_DOUBLE closes it
 * through Kills_Over. OnEnable clears all counters, so each enable starts a fresh round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleTopCenterView : MonoBehaviour
{
    int killNumber = 0;
    int killScore = 0;
    /// <summary>
    /// Extra percentage in the kill score multiplier; OnEnable resets it to 0.
    /// </summary>
    float addScorePercent = 0;
    /// <summary>
    /// True while a chain is open, either because Kills is counting down or because a kill happened
    /// during the double effect; only then do kills add to killNumber.
    /// </summary>
    bool isDouble = false;
    Controller controller;
    /// <summary>
    /// Set between ADD_DOUBLE and CANCEL_DOUBLE; while it is set, kills keep the chain open without
    /// restarting the Kills timer.
    /// </summary>
    bool isDoubleBuff = false;
    GameObject comboEffect;

    void OnEnable()
    {
        addScorePercent = 0;
        killScore = 0;
        // The wall flags of this tagged controller pause the combo timer, and one of its children
        // holds the combo effect.
        controller = GameObject.FindWithTag("Player").GetComponent<Controller>();
        transform.FindChild("combo").gameObject.SetActive(false);
        transform.localPosition = Vector3.zero;
        killNumber = 0;
        isDouble = false;
        RefreshAllItem();
        transform.FindChild("diffUp/diffUP1").gameObject.SetActive(false);
        transform.FindChild("diffUp/diffUP2").gameObject.SetActive(false);
        transform.FindChild("diffUp/diffUP3").gameObject.SetActive(false);
        transform.FindChild("diffUp/diffUP4").gameObject.SetActive(false);
        comboEffect = controller.transform.FindChild("effect_combo").gameObject;
        comboEffect.SetActive(false);
        RefreshEnergyItem();
    }

    public void RefreshAllItem()
    {
        transform.FindChild("combo/lianjiCountText").GetComponent<Text>().text = "" + killNumber;

        //刷新得分
        int score = killScore;
        // Digits are collected least significant first, so 305 becomes [5, 0, 3]; a score of 0
        // gives a single 0, so one digit stays visible.
        List<int> numList = new List<int>();
        if (score == 0)
        {
            numList.Add(0);
        }
        else
        {
            while (score > 0)
            {
                int single = score % 10;
                numList.Add(single);
                score = score / 10;
            }
        }
        // Slot scoreN shows the Nth digit from the right. For 305, score1 shows 5, score2 shows 0
        // and score3 shows 3, and slots 4 to 8 are hidden, so at most eight digits appear.
        for (int k = 0; k < 8; ++k)
        {
            if (k < numList.Count)
            {
                transform.FindChild("scoreBarBg/score" + (k + 1)).GetComponent<Image>().enabled = true;
                transform.FindChild("scoreBarBg/score" + (k + 1)).GetComponent<Image>().sprite = ResLoadManager.instance.LoadImg("Texture/UI/Public/Number/numBlue" + numList[k]);
            }
            else
            {
                transform.FindChild("scoreBarBg/score" + (k + 1)).GetComponent<Image>().enabled = false;
            }
        }
        numList = null;
    }

    public void SingleUpdate(int updateType, object arg)
    {
        switch (updateType)
        {
            case UpdateType.SCORE://杀敌数加1
                {
                    // For SCORE the argument must be a boxed bool that says whether the kill was a
                    // flying monster; any other value makes the cast throw.
                    bool isFly = (bool)arg;
                    KillMonster(isFly);
                    // Each change to killScore is copied into the player data so the current score
                    // outlives this view.
                    AllPlayerDataHandleScript.instance.playerData.Set_nowScore(killScore);
                }
                break;
            case UpdateType.ADD_DOUBLE://双倍杀敌效果开始
                {
                    isDoubleBuff = true;
                    transform.FindChild("combo").gameObject.SetActive(true);
                    comboEffect.SetActive(true);
                }
                break;
            case UpdateType.CANCEL_DOUBLE://双倍效果结束
                {
                    comboEffect.SetActive(false);
                    isDoubleBuff = false;
                    // Ending the effect closes the chain at once, without waiting for any timer.
                    Kills_Over();
                    AllPlayerDataHandleScript.instance.playerData.Set_nowScore(killScore);
                }
                break;
            case UpdateType.DIFFUP://难度提升
                {
                    StartCoroutine("DiffUp");
                }
                break;
        }
    }

    void KillMonster(bool isFly)
    {
        // Outside the double effect each kill restarts the window: stopping the running Kills
        // first resets its countdown instead of stacking two timers. StartCoroutine runs Kills up
        // to its first yield at once, and Kills sets isDouble before that yield, so isDouble is
        // already true below.
        if (!isDoubleBuff)
        {
            StopCoroutine("Kills");
            StartCoroutine("Kills");
        }
        else
        {
            isDouble = true;
        }
        transform.FindChild("combo").gameObject.SetActive(true);
        //根据怪物类型加分
        MonsterList monListConfig = (MonsterList)AllConfDataHandleScript.instance.GetDicitonaryData("MonsterList", (isFly ? 2 : 1));
        // The base score is scaled by 1, plus (8 + scoreLevelAdd) percent, plus addScorePercent
        // percent, then truncated. A monster score of 10 with scoreLevelAdd 2 and addScorePercent
        // 0 gives (int)(10 * 1.10) = 11.
        killScore += (int)(monListConfig.score * (1 + (8 + AllPlayerDataHandleScript.instance.playerData.scoreLevelAdd) / 100f + addScorePercent / 100));
        //加额外的连击分
        if (isDouble)
        {
            killNumber++;
            StartCoroutine("PulseComboCount");
            // The best chain is recorded as soon as it is beaten, not only when the chain closes.
            if (killNumber > AllPlayerDataHandleScript.instance.playerData.maxComco)
            {
                AllPlayerDataHandleScript.instance.playerData.Set_maxComco(killNumber);
            }
        }
        GameRule gameRule = (GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.BATTLE_ADDSCORE);
        // The bonus grows with the chain length minus one, so the first kill of a chain earns
        // none. With a rule value of 10, a monster score of 10 and killNumber 3, it is 10 * 10 /
        // 100 * 2 = 2.
        int comboBonus = (int)(gameRule.ruleValue * monListConfig.score / 100 * (killNumber - 1));
        killScore += comboBonus;

        //刷新
        RefreshAllItem();
    }

    IEnumerator Kills()
    {
        isDouble = true;
        GameRule timeGameRule = (GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.BATTLE_TIME);
        // The window lasts the BATTLE_TIME rule value plus 8 seconds, for example 2 + 8 = 10
        // seconds.
        float time = timeGameRule.ruleValue + 8;
        while (time > 0)
        {
            // The countdown stands still while the controller reports touching the left or right
            // wall.
            if (!controller.isLeftWall && !controller.isRightWall)
            {
                time = time - Time.deltaTime;
            }
            yield return 0;
        }
        isDouble = false;
        if (killNumber > AllPlayerDataHandleScript.instance.playerData.maxComco)
        {
            AllPlayerDataHandleScript.instance.playerData.Set_maxComco(killNumber);
        }
        killNumber = 0;
        transform.FindChild("combo").gameObject.SetActive(false);
        RefreshAllItem();
    }

    /// <summary>
    /// Same reset as at the end of Kills, but without updating the best chain.
    /// </summary>
    void Kills_Over()
    {
        isDouble = false;
        killNumber = 0;
        transform.FindChild("combo").gameObject.SetActive(false);
        RefreshAllItem();
    }

    IEnumerator PulseComboCount()
    {
        // The count text grows toward 2.5x for a quarter second, then eases back toward 1x for
        // another quarter second. A Lerp factor of 10 * deltaTime moves the scale toward each
        // target but need not reach it.
        float time = 0.25f;
        Transform countText = transform.FindChild("combo/lianjiCountText").gameObject.transform;
        while (time > 0)
        {
            countText.localScale = Vector3.Lerp(countText.localScale, new Vector3(2.5f, 2.5f, 2.5f), 10 * Time.deltaTime);
            time = time - Time.deltaTime;
            yield return 0;
        }
        time = 0.25f;
        while (time > 0)
        {
            countText.localScale = Vector3.Lerp(countText.localScale, new Vector3(1.0f, 1.0f, 1.0f), 10 * Time.deltaTime);
            time = time - Time.deltaTime;
            yield return 0;
        }
    }
    //难度提升提示动画
    IEnumerator DiffUp()
    {
        // Each of the four parts pops in at 5x scale and shrinks toward 1x before the next one
        // appears. Each loop ends once Unity's approximate Vector3 comparison counts the scale as
        // equal to one.
        yield return new WaitForSeconds(0.5f);
        transform.FindChild("diffUp/diffUP1").gameObject.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
        transform.FindChild("diffUp/diffUP1").gameObject.SetActive(true);
        while (transform.FindChild("diffUp/diffUP1").gameObject.transform.localScale != new Vector3(1.0f, 1.0f, 1.0f))
        {
            transform.FindChild("diffUp/diffUP1").gameObject.transform.localScale = Vector3.Lerp(transform.FindChild("diffUp/diffUP1").gameObject.transform.localScale, new Vector3(1.0f, 1.0f, 1.0f), 40 * Time.deltaTime);
            yield return 0;
        }
        transform.FindChild("diffUp/diffUP2").gameObject.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
        transform.FindChild("diffUp/diffUP2").gameObject.SetActive(true);
        while (transform.FindChild("diffUp/diffUP2").gameObject.transform.localScale != new Vector3(1.0f, 1.0f, 1.0f))
        {
            transform.FindChild("diffUp/diffUP2").gameObject.transform.localScale = Vector3.Lerp(transform.FindChild("diffUp/diffUP2").gameObject.transform.localScale, new Vector3(1.0f, 1.0f, 1.0f), 40 * Time.deltaTime);
            yield return 0;
        }
        transform.FindChild("diffUp/diffUP3").gameObject.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
        transform.FindChild("diffUp/diffUP3").gameObject.SetActive(true);
        while (transform.FindChild("diffUp/diffUP3").gameObject.transform.localScale != new Vector3(1.0f, 1.0f, 1.0f))
        {
            transform.FindChild("diffUp/diffUP3").gameObject.transform.localScale = Vector3.Lerp(transform.FindChild("diffUp/diffUP3").gameObject.transform.localScale, new Vector3(1.0f, 1.0f, 1.0f), 40 * Time.deltaTime);
            yield return 0;
        }
        transform.FindChild("diffUp/diffUP4").gameObject.transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
        transform.FindChild("diffUp/diffUP4").gameObject.SetActive(true);
        while (transform.FindChild("diffUp/diffUP4").gameObject.transform.localScale != new Vector3(1.0f, 1.0f, 1.0f))
        {
            transform.FindChild("diffUp/diffUP4").gameObject.transform.localScale = Vector3.Lerp(transform.FindChild("diffUp/diffUP4").gameObject.transform.localScale, new Vector3(1.0f, 1.0f, 1.0f), 40 * Time.deltaTime);
            yield return 0;
        }
        // All four parts stay visible for half a second, then are hidden together.
        yield return new WaitForSeconds(0.5f);
        transform.FindChild("diffUp/diffUP1").gameObject.SetActive(false);
        transform.FindChild("diffUp/diffUP2").gameObject.SetActive(false);
        transform.FindChild("diffUp/diffUP3").gameObject.SetActive(false);
        transform.FindChild("diffUp/diffUP4").gameObject.SetActive(false);
    }

    void RefreshEnergyItem()
    {
        // Energy is read through the static Controller.instance, not through the tagged controller
        // field.
        transform.FindChild("infoBar/countText").GetComponent<Text>().text = Controller.instance.energy + "";
    }

    public void LifeSingleUpdate(int updateType, object arg = null)
    {
        switch (updateType)
        {
            case UpdateType.BATTLE_LIFE://减少生命
                RefreshLifeItem();
                break;
            case UpdateType.BATTLE_ENERGY://减少技能能量
                RefreshEnergyItem();
                break;
        }
    }

    void RefreshLifeItem()
    {
        // Life is cast to int and shown as 0 to 3 icons; any other count leaves the icons as they
        // were.
        int lifeNumber = (int)AllPlayerDataHandleScript.instance.playerLife;
        switch (lifeNumber)
        {
            case 0:
                transform.FindChild("infoBar/life1").gameObject.SetActive(false);
                transform.FindChild("infoBar/life2").gameObject.SetActive(false);
                transform.FindChild("infoBar/life3").gameObject.SetActive(false);
                break;
            case 1:
                transform.FindChild("infoBar/life1").gameObject.SetActive(true);
                transform.FindChild("infoBar/life2").gameObject.SetActive(false);
                transform.FindChild("infoBar/life3").gameObject.SetActive(false);
                break;
            case 2:
                transform.FindChild("infoBar/life1").gameObject.SetActive(true);
                transform.FindChild("infoBar/life2").gameObject.SetActive(true);
                transform.FindChild("infoBar/life3").gameObject.SetActive(false);
                break;
            case 3:
                transform.FindChild("infoBar/life1").gameObject.SetActive(true);
                transform.FindChild("infoBar/life2").gameObject.SetActive(true);
                transform.FindChild("infoBar/life3").gameObject.SetActive(true);
                break;
        }
    }
}
