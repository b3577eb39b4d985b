/*
 * Holds the three UI views by child name and switches them on and off for other scripts through
 * the static instance set in Awake. A mouse click can also start the game once loading is done,
 * just as the menu's OK button does, and the shared isStartGame flag blocks a second start.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PCVeiwManager : MonoBehaviour
{
    public GameObject tager;
    public static PCVeiwManager instance;

    public Dictionary<string, GameObject> viewList;

    public bool isStartGame = false;

    // Use this for initialization
    void Awake()
    {
        isStartGame = false;
        instance = this;
        viewList = new Dictionary<string, GameObject>();
        viewList.Add("MainStage", transform.FindChild("MainStage").gameObject);
        viewList.Add("Relive", transform.FindChild("Relive").gameObject);
        viewList.Add("BattleField", transform.FindChild("BattleField").gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !isStartGame
            && AllConfDataHandleScript.instance.loadingConfComplete && SceneCreateScript.instance.loadingScenePrefabComplete && SceneCreateScript.instance.loadingObsPrefabComplete)
        {
            Controller.instance.StartGame();
            HiddenVeiw("MainStage");
            ShowVeiw("BattleField");
            isStartGame = true;
        }
    }

    public void CloseVeiw()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void HiddenVeiw(string name)
    {
        // Any name other than the three registered in Awake throws KeyNotFoundException.
        viewList[name].SetActive(false);
    }
    public void ShowVeiw(string name)
    {
        viewList[name].SetActive(true);
    }
}
