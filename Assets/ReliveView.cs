/*
 * Offers a paid revive after the player dies. On enable it shows how far the current score is from
 * the record, the revive cost and the player's gold, and starts a countdown. Pressing OK with
 * enough gold pays, revives and hides the view. If the countdown runs out, the score is saved, the
 * game is left and the main menu returns.
 */
using UnityEngine;
using System.Collections;
using MojingSample.CrossPlatformInput;
using UnityEngine.UI;
using MusicManagera;

public class ReliveView : MonoBehaviour
{
    int coin;
    void Awake()
    {
        // Awake runs before OnEnable, so the cost is ready when OnEnable displays it.
        GameRule coinRule = (GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.RELIVE_COIN);
        coin = (int)coinRule.ruleValue;
    }

    IEnumerator CancelRelive()
    {
        Image progressBar = transform.Find("noticeBorder/rebornBar/countdownBarBg/progressBar").GetComponent<Image>();
        Text text = transform.Find("noticeBorder/rebornBar/countdownBarBg/sencondText").GetComponent<Text>();
        float m_time = ((GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.RELIVE_TIME)).ruleValue;
        float allTime = m_time;
        yield return null;
        // The counter drops by one whole second per step. With a RELIVE_TIME of 5 it shows 5, 4,
        // 3, 2, 1 with fill 1.0, 0.8, 0.6, 0.4, 0.2 before timing out.
        while(m_time >0)
        {
            progressBar.fillAmount = m_time / allTime;
            text.text = m_time + "";
            m_time--;
            yield return new WaitForSeconds(1.0f);
        }
        yield return null;
        QuitGame();
        OnDestroyView();
        // Clearing the flag lets the menu's OK button or a mouse click start a new game.
        PCVeiwManager.instance.isStartGame = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Gold must be strictly greater than the cost: with a cost of 50, exactly 50 gold is not
        // enough.
        if (CrossPlatformInputManager.GetButton("OK") && AllPlayerDataHandleScript.instance.playerData.gold > coin)
        {
            AllPlayerDataHandleScript.instance.playerData.Set_gold(AllPlayerDataHandleScript.instance.playerData.gold - coin);
            Controller.instance.Rebirth();
            TZ_MusicManager.Play("se_revive", false);
            // Stopping the countdown keeps it from ending the game after the revive.
            StopCoroutine("CancelRelive");
            PCVeiwManager.instance.HiddenVeiw("Relive");
        }
    }

    void QuitGame()
    {
        AllPlayerDataHandleScript.instance.EnterPortalSetData();
        if (AllPlayerDataHandleScript.instance.playerData.nowScore > AllPlayerDataHandleScript.instance.playerData.maxScore)
        {
            AllPlayerDataHandleScript.instance.playerData.Set_maxScore(AllPlayerDataHandleScript.instance.playerData.nowScore);
        }
    }

    void OnDestroyView()
    {
        Controller.instance.OutOffGame();
        PCVeiwManager.instance.HiddenVeiw("Relive");
        PCVeiwManager.instance.HiddenVeiw("BattleField");
        PCVeiwManager.instance.ShowVeiw("MainStage");
    }

    void OnEnable()
    {
        if (AllPlayerDataHandleScript.instance.playerData.nowScore > AllPlayerDataHandleScript.instance.playerData.maxScore)
        {
            transform.FindChild("noticeBorder/rebornBar/taskText").gameObject.GetComponent<Text>().text = "还差 0分创造新纪录";
        }
        else
        {
            int scoreGap = AllPlayerDataHandleScript.instance.playerData.maxScore - AllPlayerDataHandleScript.instance.playerData.nowScore;
            transform.FindChild("noticeBorder/rebornBar/taskText").gameObject.GetComponent<Text>().text = "还差 " + scoreGap + "分创造新纪录";
        }
        transform.FindChild("noticeBorder/rebornBar/btnReborn/numText").GetComponent<Text>().text = coin.ToString();
        transform.FindChild("noticeBorder/rebornBar/countdownBarBg/sourceBg/numText").GetComponent<Text>().text = AllPlayerDataHandleScript.instance.playerData.gold + "";
        StartCoroutine("CancelRelive");
    }

    void OnDestroy()
    {
        StopCoroutine("CancelRelive");
    }
}
