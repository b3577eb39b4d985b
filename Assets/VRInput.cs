/*
 * Turns released direction buttons into the controller's direction input each frame.
 */
using UnityEngine;

public class VRInput : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only the first released button counts, checked in the order down, left, up, right. On
        // frames with no release the input goes back to Null, so each direction lasts a single
        // frame.
        if (MojingSample.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("DOWN"))
        {
            Controller.instance.directInput = Controller.DirectionInput.Down;
        }
        else if (MojingSample.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("LEFT"))
        {
            Controller.instance.directInput = Controller.DirectionInput.Left;
        }
        else if (MojingSample.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("UP"))
        {
            Controller.instance.directInput = Controller.DirectionInput.Up;
        }
        else if (MojingSample.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("RIGHT"))
        {
            Controller.instance.directInput = Controller.DirectionInput.Right;
        }
        else
        {
            Controller.instance.directInput = Controller.DirectionInput.Null;
        }
    }
}
