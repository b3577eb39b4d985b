/*
 * Moves the camera after each frame's updates through whichever method cameraMoveHandle holds
 * (Idle from Awake), and only while target is set; the three modes differ only in the offset and
 * catch-up speed they give Follow. Reset restores the pose seen in Awake.
 */
using UnityEngine;

/// <summary>
/// The camera: cameraMoveHandle picks how it follows the target each LateUpdate.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public static CameraFollow instance;
	public delegate void CameraMoveHandle();
	public CameraMoveHandle cameraMoveHandle;
	public Transform target;

	private Vector3 startPosition;
	private Quaternion startRotation;

	void Awake()
	{
		instance = this;
		startPosition = transform.position;
		startRotation = transform.rotation;
		cameraMoveHandle = Idle;
	}

	void LateUpdate()
	{
		if(cameraMoveHandle != null && target != null)
		{
			cameraMoveHandle();
		}
	}

	//Menu view, in front of the player
	public void Idle()
	{
		Follow(new Vector3(0f, 1.5f, 4f), 2f);
	}

	public void Run()
	{
		Follow(new Vector3(0f, 3f, -6f), 10f);
	}

	public void SuperJumpCamera()
	{
		Follow(new Vector3(0f, 5f, -9f), 10f);
	}

	void Follow(Vector3 offset, float speed)
	{
		// The offset turns with the target; at 60 fps a speed of 10 closes about a sixth of the
		// remaining gap each frame.
		transform.position = Vector3.Lerp(transform.position, target.position + target.rotation * offset, speed * Time.deltaTime);
		transform.LookAt(target.position + Vector3.up);
	}

	public void Reset()
	{
		transform.position = startPosition;
		transform.rotation = startRotation;
	}
}
