/*
 * Plays the door's "open" animation once the player is within 4 units of it in z or past it, then
 * "close" once the player's z reaches 0; instance holds the most recently awakened door.
 */
using UnityEngine;
using System.Collections;

public class OpenTheDoor : MonoBehaviour {

    public static OpenTheDoor instance;
	public Animator ani;

    void Awake()
    {
        instance = this;
    }

	public void CheckOpenTheDoor()
    {
		StartCoroutine(OpenTheDoorAni());
	}
	IEnumerator OpenTheDoorAni()
    {
		while(Controller.instance.transform.position.z < transform.position.z)
        {
			if(Mathf.Abs(Controller.instance.transform.position.z - transform.position.z) < 4)
            {
                break;
			}
			yield return 0;
		}
		ani.Play("open");
		StartCoroutine(CloseTheDoor());
	}
	IEnumerator CloseTheDoor()
    {
		while(Controller.instance.transform.position.z < 0)
        {
            yield return 0;
		}
        ani.Play("close");
	}
}
