/*
 * Polls once per frame until config data, then the scene and obstacle prefabs, finish loading.
 * Only then does it set the global music volume to 2 and play the main-menu track.
 */
using MusicManagera;
using System.Collections;
using UnityEngine;


public class LogoAndLoadingShow : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

        StartCoroutine(PlayMenuMusicAfterLoading());
    }

    IEnumerator PlayMenuMusicAfterLoading()
    {
        while (!AllConfDataHandleScript.instance.loadingConfComplete) { yield return 0; }//等待重载数据


        while (!SceneCreateScript.instance.loadingScenePrefabComplete || !SceneCreateScript.instance.loadingObsPrefabComplete) { yield return 0; }//等待加载场景预制体

        TZ_MusicManager.GlobalMusicVolume = 2.0f;
        TZ_MusicManager.Play("m_mainmenu", true);
    }
}
