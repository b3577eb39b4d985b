/*
 * Turns a single-finger touch or a left-mouse drag into at most one swipe direction per gesture.
 * Each CheckInput call resets the result to Null, then reads touch and mouse state for the current
 * frame. Once the pointer has moved more than minSeperation from its reference point,
 * CheckTouchDirection classifies the movement. effectiveInput and last_direction then latch the
 * gesture, and they clear when the finger lifts, when the touch count is not one, or when the
 * mouse button is released.
 */
using UnityEngine;

namespace CheckInput
{
[System.Serializable]
public enum InputDriction
{
	Up = 0,
	Down,
	Left,
	Right,
	Null
}


public class TZ_CheckInput : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so when several components exist the one that woke last is the one stored
	/// here.
	/// </summary>
	public static TZ_CheckInput instance;


	public bool TouchInput = true;
	public bool KeyCodeInput = true;

	/// <summary>
	/// Compared against distances between Input positions, which are in screen pixels.
	/// </summary>
	private float minSeperation = 30.0f;
	private Vector2 lastfingerposition;

	
	private InputDriction g_inputDriction;
	private InputDriction last_direction = InputDriction.Null;
	private InputDriction current_direction;

	private bool effectiveInput = false;

	private Vector2 mousePosition;
	private Vector2 touchPosition;


	void Awake()
	{
		instance = this;
	}

	public void set_input(InputDriction driction)
	{
		g_inputDriction = driction;
	}
	public void set_minSeperation(float speed = 30)
	{
		minSeperation = speed;
	}

	public void set_touchInput(bool isTouch)
	{
		TouchInput = isTouch;
	}
	public void set_keyCodeInput(bool isKeyCode)
	{
		KeyCodeInput = isKeyCode;
	}


	public InputDriction CheckInput()
	{
		return MyInput();
	}


	InputDriction MyInput ()
	{
		g_inputDriction = InputDriction.Null;


		if(TouchInput)
		{
			// Two or more fingers cancel the gesture and return Null at once, before the mouse
			// branch runs.
			if (Input.touchCount > 1)
			{
				effectiveInput = false;
				 
				 last_direction = InputDriction.Null;

				 return g_inputDriction;
			}
			else if(Input.touchCount == 1)
			{
				touchPosition = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);

				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					// Began only records the start point, so the first frame of a touch never
					// yields a direction.
					lastfingerposition = touchPosition;

				}
				else if(Input.GetTouch(0).phase == TouchPhase.Stationary)
				{

				}
				else if(Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					if (Vector2.Distance(touchPosition, lastfingerposition) >  minSeperation)
					{
						CheckTouchDirection(touchPosition, lastfingerposition);
						
						// Moving the reference point makes the next check measure only the
						// movement since this one.
						lastfingerposition = touchPosition;
					}


				}
				else if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					effectiveInput = false;
					
					last_direction = InputDriction.Null;
				}
			}
			else
			{

				effectiveInput = false;
				
				last_direction = InputDriction.Null;
			}
		}



		if(KeyCodeInput)
		{
			if(Input.GetMouseButtonDown(0))
			{
				mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				lastfingerposition = mousePosition;
			}
			if(Input.GetMouseButton(0))
			{
			
				mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				if (Vector2.Distance(mousePosition, lastfingerposition) >  minSeperation)
				{
					CheckTouchDirection(mousePosition, lastfingerposition);
					
					lastfingerposition = mousePosition;
				}
				
			}
			if(Input.GetMouseButtonUp(0))
			{
				effectiveInput = false;
				
				last_direction = InputDriction.Null;
			}
		}

		return g_inputDriction;
	}


	void CheckTouchDirection(Vector2 current, Vector2 last)
	{

		current_direction = InputDriction.Null;
		
		// The implicit Vector2-to-Vector3 conversion sets z to 0, so only screen x and y count.
		Vector3 calcDelta = current-last;
		
		// The direction with the largest positive dot product wins. For delta (40,-10), Down
		// scores 10 and then Right scores 40, so the result is Right. Because the comparisons are
		// strict, an exact tie such as (30,30) keeps the earlier winner, Up.
		float maxDot = 0;

		//Up
		float dot = Vector3.Dot(calcDelta, Vector3.up);
		if(dot > maxDot)
		{
			maxDot = dot;
            current_direction = InputDriction.Up;
		}

		//Down
		dot = Vector3.Dot(calcDelta, Vector3.down);
		if(dot > maxDot)
		{
			maxDot = dot;
            current_direction = InputDriction.Down;
		}
		
		//Left
		dot = Vector3.Dot(calcDelta, Vector3.left);
		if(dot > maxDot)
		{
			maxDot = dot;
            current_direction = InputDriction.Left;
		}
		
		//Right
		dot = Vector3.Dot(calcDelta, Vector3.right);
		if(dot > maxDot)
		{
			maxDot = dot;
            current_direction = InputDriction.Right;
			
		}

		// Only the first new direction of a gesture is reported, and later movement is ignored
		// until the latch clears.
		if(current_direction != last_direction && !effectiveInput)
		{
			last_direction = current_direction;

            g_inputDriction = current_direction;

			switch(current_direction)
			{
			case InputDriction.Down:
				effectiveInput = true;
				break;
			case InputDriction.Right:
				effectiveInput = true;
				break;
			case InputDriction.Left:
				effectiveInput = true;
				break;
			case InputDriction.Up:
				effectiveInput = true;
				break;
			// This is reached only when no axis scored above zero.
			default:
				g_inputDriction = InputDriction.Null;
				break;
			}
		}
	}

}

}
