/*
 * Spins a target transform around its local y axis while the user drags over the assigned Image.
 * Start registers OnDrag with EventTriggerListener, and each drag event turns the target by a
 * fixed step whose sign follows the horizontal drag direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//------------------------------------------------
//Add this script to gameObject what you want to drag
//Especially UI gameObject like Image,Button
//------------------------------------------------
public class RotationWithDrag : MonoBehaviour
{
    //====================================================
    //General type
    //====================================================
    public Transform target;
    private Quaternion offset;
    public Image image;
    //====================================================


    //Rotation of the target axis of the imput
    private Vector3 rotationsPerSecond = new Vector3(0.0f, 0.5f, 0.0f);

    void Start()
    {
        EventTriggerListener.Get(image.gameObject).onDrag = OnDrag;
    }

    /// <summary>
    /// Only the sign of delta.x matters, not its size. Each step is 0.5 × Rad2Deg × π × 2 ×
    /// deltaTime ≈ 180 × deltaTime degrees, about 3° per event at 60 fps, and dragging right turns
    /// by a negative angle. Multiplying on the right rotates about the target's local axis. obj
    /// must be a PointerEventData, or eventData is null and reading delta throws.
    /// </summary>
    public void OnDrag(GameObject go, object obj)
    {
        PointerEventData eventData = obj as PointerEventData;
        if (eventData.delta.x > 0)
        {
            offset = Quaternion.Euler(rotationsPerSecond * Mathf.Rad2Deg * Mathf.PI * -2f * Time.deltaTime);
            if (target != null)
                target.rotation = target.rotation * offset;
        }
        else if (eventData.delta.x < 0)
        {
            offset = Quaternion.Euler(rotationsPerSecond * Mathf.Rad2Deg * Mathf.PI * 2f * Time.deltaTime);
            if (target != null)
                target.rotation = target.rotation * offset;
        }
    }


}
