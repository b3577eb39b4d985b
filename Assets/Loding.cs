using UnityEngine;

public class Loding : MonoBehaviour {
	// Use this for initialization
	void Awake () {
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
	}
}
