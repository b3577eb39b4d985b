/*
 * Keeps the logo up until the configuration tables and both prefab sets report loaded, then shows
 * the main stage underneath and fades the logo out. Alpha drops by 0.01 each frame, so a fully
 * opaque logo takes about 100 frames to fade before the object hides and the component removes
 * itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class LogoController : MonoBehaviour
{
    public Image imageLogo_Image;
    void Start()
    {
        StartCoroutine("LodingLogo");
    }

    IEnumerator LodingLogo()
    {
        while (true)
        {
            //只要两个表格加载完成，预制件加载完成，可以进游戏界面
            if (AllConfDataHandleScript.instance.loadingConfComplete && SceneCreateScript.instance.loadingScenePrefabComplete && SceneCreateScript.instance.loadingObsPrefabComplete)
            {
                break;
            }
            yield return 0;
        }
        PCVeiwManager.instance.ShowVeiw("MainStage");
        while (imageLogo_Image.color.a > 0)
        {
            imageLogo_Image.color = new Color(imageLogo_Image.color.r, imageLogo_Image.color.g, imageLogo_Image.color.b, imageLogo_Image.color.a - 0.01f);
            yield return 0;
        }
        gameObject.SetActive(false);
        Destroy(imageLogo_Image.gameObject);
        Destroy(this);
    }
}
