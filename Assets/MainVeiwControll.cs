/*
 * Runs the main menu from cross-platform buttons: UP selects start, DOWN selects quit, the
 * highlight follows the selection, and OK acts on it. Starting needs no game to be running and all
 * loading flags to be set; it then starts the controller, swaps MainStage for BattleField and
 * marks the game as started. The best score is shown on wake and again on every enable.
 */
using UnityEngine;
using MojingSample.CrossPlatformInput;
using UnityEngine.UI;

public class MainVeiwControll : MonoBehaviour
{
    GameObject quitBtn;
    GameObject startBtn;
    /// <summary>
    /// 1 means start is selected and 2 means quit; Awake begins with start selected.
    /// </summary>
    int _id;
    void Awake()
    {
        _id = 1;
        quitBtn = transform.FindChild("quit").gameObject;
        startBtn = transform.FindChild("start").gameObject;
        RefreshButtonColor();
        transform.FindChild("record/score").gameObject.GetComponent<Text>().text = AllPlayerDataHandleScript.instance.playerData.maxScore.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // GetButton is true on every frame the button is held, so the isStartGame flag set below
        // is what keeps a held OK from starting the game again.
        if(CrossPlatformInputManager.GetButton("OK"))
        {
            if(!PCVeiwManager.instance.isStartGame && _id == 1 
                && AllConfDataHandleScript.instance.loadingConfComplete && SceneCreateScript.instance.loadingScenePrefabComplete  && SceneCreateScript.instance.loadingObsPrefabComplete)
            {
                Controller.instance.StartGame();
                PCVeiwManager.instance.HiddenVeiw("MainStage");
                PCVeiwManager.instance.ShowVeiw("BattleField");
                PCVeiwManager.instance.isStartGame = true;
            }
            else if(_id == 2)
            {
                Application.Quit();
            }
        }
        if(CrossPlatformInputManager.GetButton("UP"))
        {
            _id = 1;
            RefreshButtonColor();
        }
        if (CrossPlatformInputManager.GetButton("DOWN"))
        {
            _id = 2;
            RefreshButtonColor();
        }
    }

    void RefreshButtonColor()
    {
        // The selected button gets size 55 text and a green tint, the other one size 40 text and
        // white.
        if(_id == 1)
        {
            startBtn.transform.FindChild("Text").GetComponent<Text>().fontSize = 55;
            quitBtn.transform.FindChild("Text").GetComponent<Text>().fontSize = 40;
            startBtn.GetComponent<Image>().color = new Color(0.5f, 0.8f, 0.5f);
            quitBtn.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
        }
        else if(_id == 2)
        {
            quitBtn.transform.FindChild("Text").GetComponent<Text>().fontSize = 55;
            startBtn.transform.FindChild("Text").GetComponent<Text>().fontSize = 40;
            startBtn.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
            quitBtn.GetComponent<Image>().color = new Color(0.5f, 0.8f, 0.5f);
        }
    }

    void OnEnable()
    {
        transform.FindChild("record/score").gameObject.GetComponent<Text>().text = AllPlayerDataHandleScript.instance.playerData.maxScore.ToString();
    }
}
