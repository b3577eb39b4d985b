using UnityEngine;

/// <summary>
/// Removes this fire effect one second after the player has moved past it along z.
/// </summary>
public class FireEffect : MonoBehaviour {

	private GameObject player;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {
		// Update keeps calling this on every frame once passed, which only re-requests the same
		// delayed destroy.
		if(player.transform.position.z > transform.position.z){
			Destroy(gameObject , 1.0f);
		}
	}
}
