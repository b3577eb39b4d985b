/*
 * Drives a lane-based runner character through a Unity CharacterController. After StartGame, the
 * UpdateAction coroutine runs once per frame: it reads a directional input, adjusts the target
 * lane coordinate move_X, and moves the controller forward under gravity until player life reaches
 * zero, then plays the dead animation and opens an alert. Sideways placement comes mostly from
 * Lerping transform.x toward move_X, so lane changes, wall attachment and rebirth all work by
 * editing move_X. Wall state lives in isLeftWall/isRightWall with a wallTime countdown, and air
 * jumps in jumpNumber. Timed power-ups live in temporaryStateList, whose remaining seconds each
 * power-up coroutine counts down. Bullets, fire effects and gold bags are pooled by LoadEffect and
 * parked far below the scene instead of being destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CheckInput;
using MusicManagera;
using Rtools;

public class Controller : MonoBehaviour 
{
	/// <summary>
	/// Lane names for portal mode; CheckLaneOnPortal derives the value from move_X being exactly 0,
	/// 2 or -2.
	/// </summary>
	public enum Position
	{
		middle,
		left,
		right
	}

	/// <summary>
	/// Holds one command per frame. VRCheckInput rewrites it every frame it runs (Null when no
	/// button was released), and some handlers clear it after acting so later checks in the same
	/// frame do not act on it again.
	/// </summary>
	public enum DirectionInput
	{
		Null = 0,
		Left = 1,
		Right = 2,
		Up = 3,
		Down = 4
	}


	[HideInInspector]
	public enum TempState
	{
		fire,
		jumpDouble,
		umbrella,
		alchemy,
	}

	[HideInInspector]
	public DirectionInput directInput;	 
	private Position positionStand;

	/// <summary>
	/// Upward velocity set by Jump: 8 normally, 8 + 2.5 = 10.5 when leaving a wall; QuickGround
	/// uses three times it (24) downward.
	/// </summary>
	private float jumpValue = 8f;
	private float speedMove;
	//Lane
	[HideInInspector]
	public float move_X;
	/// <summary>
	/// Velocity carried between frames. y accumulates jump and gravity changes, while z is zeroed
	/// before forward speed is added each frame so forward speed does not build up.
	/// </summary>
	private Vector3 moveDir;
	
	/// <summary>
	/// Jumps still available. Refilled to 1, or 2 while jumpDouble is active, whenever grounded;
	/// decremented by Jump and raised by one in AttackEffect.
	/// </summary>
	private int jumpNumber;
	[HideInInspector]
	public float gravity = 20;	
	[HideInInspector]
	public float timeSprint;
	[HideInInspector]
	public bool isRoll;
	[HideInInspector]
	public bool canRayCheck;
	
	/// <summary>
	/// Assigned in Awake so other components can reach the controller without a reference; the last
	/// instance to wake wins.
	/// </summary>
	public static Controller instance;
	[HideInInspector]
	public CharacterController characterController;
	
	[HideInInspector]
	public AnimatorManager animatorManager;
	[HideInInspector]
	public bool isRightWall;
	[HideInInspector]
	public bool isLeftWall;
	/// <summary>
	/// Seconds left before the character drops off a wall. It is 5 after Init and is set to 2 at
	/// each wall exit, so later wall runs last 2 seconds.
	/// </summary>
	[HideInInspector]
	public float wallTime;
	[HideInInspector]
	public CheckCollider checkCollider;
	[HideInInspector]
	public int playerAtt;
	/// <summary>
	/// Height targeted while on a wall. It starts 1 above the ground on each grounded frame and
	/// CheckLane raises it by 10 per second up to wallHighMax (ground height plus the WALL_HIGH
	/// rule value).
	/// </summary>
	private float wallHigh;
	private float wallHighMax;
	[HideInInspector]
	public int energy;
	[HideInInspector]
	public Dictionary<Controller.TempState, float> temporaryStateList;
	[HideInInspector]
	public List<GameObject> portalCoin = new List<GameObject>();

	[HideInInspector]
	public GameObject[] bullet;
	
	private BulletControl[] bulletControl;


	[HideInInspector]
	public int jadeNub;

	/// <summary>
	/// Attack-ready flag, false while AtkTime counts down the cooldown.
	/// </summary>
	public bool isAkt = true;

	/// <summary>
	/// Cooldown countdown in seconds, reloaded from the ATK_TIME rule by StartGame and after each
	/// cooldown.
	/// </summary>
	private float atkTime = 0;
	[HideInInspector]
	public float maxHigh;
	[HideInInspector]
	public GameObject[] eff;
	/// <summary>
	/// True only during the ascent phase of CancleSuperJump, so SuperJump is ignored while rising.
	/// </summary>
	private bool isSuperJump = false;

	[HideInInspector]
	public int posS;
	[HideInInspector]
	public bool isCheckInput_NewbieGuide_Step = false;
	[HideInInspector]
	public bool goRun;

	private List<GameObject> effFire;
	private List<GameObject> golds;

	private void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// LoadEffect runs synchronously up to its single yield, so all pools exist once this
	/// StartCoroutine call returns. StartGame relies on that when it calls InitBut on the bullet
	/// controls.
	/// </summary>
	void Start () 
	{
		temporaryStateList = new Dictionary<Controller.TempState, float>();
		Init();
		// Chooses touch input over keyboard input in the shared input checker.
		TZ_CheckInput.instance.KeyCodeInput = false;
		TZ_CheckInput.instance.TouchInput = true;
		characterController = GetComponent<CharacterController>();
		animatorManager = GetComponent<AnimatorManager>();
		checkCollider = GetComponent<CheckCollider>();
		
		StartCoroutine("LoadEffect");
	}

	/// <summary>
	/// Shared by Start and Reset. Disabling operation here keeps UpdateAction from moving the
	/// character until OnTurnBack enables it.
	/// </summary>
	private void Init()
	{
		isSuperJump = false;
		isAkt = true ;
		CameraFollow.instance.target = transform;
		energy = 0;
		gravity = 20;
		jumpNumber = 1;
		AllPlayerDataHandleScript.instance.Set_canOperation(false);
		isRightWall = false;
		canRayCheck = false;
		isLeftWall = false;
		jadeNub = 0;
		wallTime = 5;
		move_X = 0;
	}

	/// <summary>
	/// Returns the character to its start pose facing 180 degrees at z = -15, with 3 lives and
	/// speed 11, and switches the camera and animator to idle.
	/// </summary>
	public void Reset()
	{
		Init();
		CameraFollow.instance.cameraMoveHandle = CameraFollow.instance.Idle;
		animatorManager.animationHandle = animatorManager.Idle1;
		
		transform.localEulerAngles = new Vector3(0, 180, 0);
		transform.position = new Vector3(0f, -0.02f, -15f);
		AllPlayerDataHandleScript.instance.Set_playerLife(3);
		AllPlayerDataHandleScript.instance.Set_speed(11f);
		move_X = 0;
	}

	/// <summary>
	/// Builds five of each pooled object and parks each at (0, -1000, 100) under the sibling
	/// "TempGameObj". It needs the character to have a parent with a child of that name.
	/// </summary>
	private System.Collections.IEnumerator LoadEffect()
	{
		bullet = new GameObject[5];
		bulletControl = new BulletControl[5];
		eff = new GameObject[5];
		effFire = new List<GameObject>();
		golds = new List<GameObject>();

		GameObject bulletInfo = Resources.Load<GameObject>("Prefab/Effect/Panda/effect_player01Atk01");
		GameObject effInfo = Resources.Load<GameObject>("Prefab/Effect/Panda/ef_gongneng_jinbi");
		GameObject effFireInfo = Resources.Load<GameObject>("Prefab/Effect/Panda/effect_itemFire");
		GameObject goldsInfo = Resources.Load<GameObject>("Prefab/Obs_Prop_Monster/prop_goldbag");
		for(int i = 0; i < 5; i++)
		{
			effFire.Add(Instantiate(effFireInfo));
			golds.Add(Instantiate(goldsInfo));
			effFire[i].transform.SetParent(transform.parent.FindChild("TempGameObj"));
			golds[i].transform.SetParent(transform.parent.FindChild("TempGameObj"));
			effFire[i].transform.position = new Vector3(0, -1000, 100);
			golds[i].transform.position = new Vector3(0, -1000, 100);
			bullet[i] = Instantiate(bulletInfo);
			bullet[i].transform.SetParent(transform.parent.FindChild("TempGameObj"));
			bullet[i].transform.position = new Vector3(0, -1000, 100);
			bulletControl[i] = bullet[i].GetComponent<BulletControl>();
			eff[i] = Instantiate(effInfo);
			eff[i].transform.position = new Vector3(0,-1000,100);
			eff[i].name = "eff" + i;
			eff[i].SetActive(false);
			eff[i].transform.SetParent(transform.parent.FindChild("TempGameObj"));
		}
		// The prefab references are only needed for instantiation, so they are dropped after the
		// loop.
		effFireInfo = null;
		goldsInfo = null;
		bulletInfo = null;
		effInfo = null;

		yield return null;
	}

	/// <summary>
	/// Starts a run. atkTime is loaded from the ATK_TIME rule before any attack, and the turn-back
	/// and movement loop start only once player data has finished loading.
	/// </summary>
	public void StartGame()
	{
		OpenTheDoor.instance.CheckOpenTheDoor();
		posS = 2;
		playerAtt = 1;

		GameRule gameRule = AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.ATK_TIME) as GameRule;
		atkTime = gameRule.ruleValue;
		AllPlayerDataHandleScript.instance.Set_onPortal(false);
		isSuperJump = false;
		canRayCheck = true;
		MusicManagera.TZ_MusicManager.PlayFadeAll("m_bgm1", true);

		if(AllPlayerDataHandleScript.instance.loadingPlayerDataComplete)
		{
			StartCoroutine("OnTurnBack");
		}
		for(int i = 0; i < 5;i++)
		{
			bulletControl[i].InitBut();
		}
	}

	/// <summary>
	/// Turns from the 180-degree start pose to face forward, switches to the run animation, and
	/// enables operation one frame later. It then collects the portal coins by path under the
	/// parent.
	/// </summary>
	IEnumerator OnTurnBack()
	{
		StartCoroutine("OnJumpDown");
		transform.eulerAngles = Vector3.zero;
		animatorManager.animationHandle = animatorManager.Run;
		yield return null;
		AllPlayerDataHandleScript.instance.Set_canOperation(true);
		for(int i = 1; i < 10; i++)
		{
			portalCoin.Add(transform.parent.FindChild("ScenePartObj/portal(Clone)/tunnel/Coin" + i).gameObject);
		}
	}

	/// <summary>
	/// Waits 0.09 s after switching the camera to its run mode. UpdateAction is stopped by name
	/// before being started, so only one movement loop runs.
	/// </summary>
	IEnumerator OnJumpDown()
	{
		CameraFollow.instance.cameraMoveHandle = CameraFollow.instance.Run;
		yield return new WaitForSeconds(0.09f);
		StopCoroutine("UpdateAction");
		StartCoroutine("UpdateAction");
		yield return null;
	}

	/// <summary>
	/// Main per-frame loop. While operation is enabled and the game is not paused, the order is
	/// input, then lane or portal lane handling, then MoveForward, so lane code sees this frame's
	/// input before the jump and roll checks. Pausing freezes the animator at speed 0; BackGame
	/// sets it back to 1.3.
	/// </summary>
	private IEnumerator UpdateAction()
	{
		while(AllPlayerDataHandleScript.instance.playerLife > 0)
		{
			if(AllPlayerDataHandleScript.instance.gamePause == false)
			{
				if(AllPlayerDataHandleScript.instance.canOperation == true)
				{
					// Reset places the character at z = -15, so no new input is read during the
					// run-up until z passes 0.
					if(transform.position.z > 0)
					{
						VRCheckInput();
					}

					if(AllPlayerDataHandleScript.instance.onPortal)
					{
						CheckLaneOnPortal();
					}
					else
					{
						CheckLane();
					}
					MoveForward();
				}
			}
			else
			{
				animatorManager.heroAnimator.speed = 0;
			}
			yield return null;
		}
		//Dead
		StopCoroutine("Fire");
		StopCoroutine("JumpDouble");
		temporaryStateList.Remove(TempState.jumpDouble);
		StopCoroutine("Alchemy");
		animatorManager.animationHandle = animatorManager.Dead;
		GameOver();
			
	}
	
	/// <summary>
	/// Translates the shared input checker's direction into DirectionInput; any value other than
	/// the four directions becomes Null.
	/// </summary>
	void CheckInput()
	{
		InputDriction input = TZ_CheckInput.instance.CheckInput();

		switch(input)
		{
		case(InputDriction.Up):
			directInput = DirectionInput.Up;
			break;
		case(InputDriction.Down):
			directInput = DirectionInput.Down;
			break;
		case(InputDriction.Left):
			directInput = DirectionInput.Left;
			break;
		case(InputDriction.Right):
			directInput = DirectionInput.Right;
			break;
		default:
			directInput = DirectionInput.Null;
			break;
		}
	}

	/// <summary>
	/// Checks button releases in the fixed order Down, Left, Up, Right, so only one command is
	/// taken per frame and the earlier button wins when several are released together.
	/// </summary>
	void VRCheckInput()
	{
		if(MojingSample.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("DOWN"))
		{
			directInput = DirectionInput.Down;
		}
		else if(MojingSample.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("LEFT"))
		{
			directInput = DirectionInput.Left;
		}
		else if(MojingSample.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("UP"))
		{
			directInput = DirectionInput.Up;
		}
		else if(MojingSample.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("RIGHT"))
		{
			directInput = DirectionInput.Right;
		}
		else
		{
			directInput = DirectionInput.Null;
		}
	}

	/// <summary>
	/// Portal mode moves at twice the current speed and rebuilds moveDir every frame. The downward
	/// part is gravity * deltaTime * 100, e.g. 20 * 0.016 * 100 = 32 units per second, which holds
	/// the character on the tunnel floor.
	/// </summary>
	void MoveForward()
	{
		if(AllPlayerDataHandleScript.instance.onPortal)
		{
			speedMove = AllPlayerDataHandleScript.instance.speed*2f;
			moveDir = Vector3.zero;
			moveDir += transform.TransformDirection(Vector3.forward * speedMove);
			moveDir.y -= gravity * Time.deltaTime*100;
			characterController.Move(moveDir * Time.deltaTime);
		}
		else
		{
			speedMove = AllPlayerDataHandleScript.instance.speed;
			//Wall
			if(isLeftWall || isRightWall)
			{
				if(directInput == DirectionInput.Up)
				{
					Jump();
					// Cleared after the wall jump; otherwise the airborne Up check further down
					// would call Jump a second time in this same frame.
					directInput = DirectionInput.Null;
					wallTime = 2f;
					if(isLeftWall)
					{
						move_X += 0.65f;
					}
					else if(isRightWall)
					{
						move_X -= 0.65f;
					}
					isLeftWall = false;
					isRightWall = false;
				}
				if(directInput == DirectionInput.Down)
				{
					animatorManager.animationHandle = animatorManager.JumpDown;
					wallTime = 2f;
					moveDir.y -= 2f;
					if(isLeftWall)
					{
						move_X += 0.65f;
					}
					else if(isRightWall)
					{
						move_X -= 0.65f;
					}
					isLeftWall = false;
					isRightWall = false;
				}
			}
			
			// Each grounded frame recomputes the wall height bounds from the ground under the
			// character and refills the jump count. It also zeroes moveDir so gravity does not
			// pile up while standing.
			if(characterController.isGrounded)
			{
				GameRule gameRule = AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.WALL_HIGH) as GameRule;
				wallHighMax = checkCollider.GetGroundHigh() + gameRule.ruleValue;
				wallHigh = checkCollider.GetGroundHigh() + 1;
				
				if(temporaryStateList.ContainsKey(TempState.jumpDouble))
				{
					jumpNumber = 2;
				}
				else
				{
					jumpNumber = 1;
				}
				moveDir = Vector3.zero;

				if(directInput == DirectionInput.Up)
				{
					Jump();
				}

				// Starts a roll only if no roll animation is already playing. It shrinks the
				// collider to height 0 around y = 0.45 and lowers the child "GameObject". The
				// "yanwu" child is turned off then on so its activation runs again even when it
				// was already active.
				if(directInput == DirectionInput.Down && 
				   animatorManager.animationHandle != animatorManager.Roll && 
				   animatorManager.animationHandle != animatorManager.RollEnd && 
				   animatorManager.animationHandle != animatorManager.RollSecond)
				{
					animatorManager.animationHandle = animatorManager.Roll;
					transform.FindChild("yanwu").gameObject.SetActive(false);
					transform.FindChild("yanwu").gameObject.SetActive(true);
					characterController.center = new Vector3(0,0.45f,0);
					characterController.height = 0f;
					transform.FindChild("GameObject").transform.localPosition = new Vector3(0f, 0.7f, 0.338f);
				}

			}
			else
			{
				// Down while airborne adds -24 to vertical velocity through QuickGround, then
				// enters the roll pose with the same collider changes.
				if(directInput == DirectionInput.Down)
				{
					QuickGround();

					animatorManager.animationHandle = animatorManager.Roll;
					characterController.center = new Vector3(0,0.45f,0);
					characterController.height = 0f;
					transform.FindChild("GameObject").transform.localPosition = new Vector3(0f, 0.7f, 0.338f);
				}

				// An air jump needs a remaining jump and is refused during the attacked5
				// animation.
				if(directInput == DirectionInput.Up && jumpNumber > 0 && animatorManager.animationHandle != animatorManager.attacked5)
				{
					Jump();

				}
				
				// Falling fallback: unless one of the listed jump, roll, wall, stagger, attack or
				// death animations is playing, airborne frames show Run on a slope and JumpDown
				// otherwise.
				if(animatorManager.animationHandle != animatorManager.JumpUp && 
				animatorManager.animationHandle != animatorManager.JumpSecond && 
				animatorManager.animationHandle != animatorManager.Roll && 
				animatorManager.animationHandle != animatorManager.ToTheWallLeft && 
				animatorManager.animationHandle != animatorManager.ToTheWallRight && 
				animatorManager.animationHandle != animatorManager.flyWallLeft && 
				animatorManager.animationHandle != animatorManager.flyWallRight && 
				animatorManager.animationHandle != animatorManager.LeftStagger && 
				animatorManager.animationHandle != animatorManager.RightStagger &&
				animatorManager.animationHandle != animatorManager.attacked5 &&
				animatorManager.animationHandle != animatorManager.Dead)
				{
					if(checkCollider.isSlope())
					{
						animatorManager.animationHandle = animatorManager.Run;
					}
					else
					{
						animatorManager.animationHandle = animatorManager.JumpDown;
					}
				}
			}
			//Move
			moveDir.z = 0;
			moveDir += transform.TransformDirection(Vector3.forward * speedMove);
			if(isLeftWall == false && isRightWall == false)
			{
				moveDir.y -= gravity * Time.deltaTime;
			}
			else
			{
				wallTime -= 1*Time.deltaTime;
				if(wallTime <= 0)
				{
					if(isLeftWall)
					{
						isLeftWall = false;
						move_X += 0.65f;
					}
					else if(isRightWall)
					{
						isRightWall = false;
						move_X -= 0.65f;
					}
					wallTime = 2f;
					animatorManager.animationHandle = animatorManager.JumpDown;
				}
			}
			characterController.Move(moveDir * Time.deltaTime);
		}
	}

	/// <summary>
	/// In portal mode the lane is read from move_X only when it equals 0, 2 or -2; otherwise the
	/// previous positionStand is kept. Each lane allows moves only toward the other lanes, so from
	/// a lane value move_X stays between -2 and 2. The Lerp factor 20 * deltaTime closes about 32%
	/// of the gap per frame at 60 fps.
	/// </summary>
	void CheckLaneOnPortal()
	{
		//		teleport
		if(move_X == 0)
		{
			positionStand = Position.middle;
		}else if(move_X == 2){
			positionStand = Position.right;
		}else if(move_X == -2){
			positionStand = Position.left;
		}

		if(positionStand == Position.middle)
		{
			if(directInput == DirectionInput.Right)
			{
				positionStand = Position.right;
				move_X += 2;
				TZ_MusicManager.Play("se_move", false);
			}
			else if(directInput == DirectionInput.Left)
			{
				positionStand = Position.left;
				move_X -= 2;
				TZ_MusicManager.Play("se_move", false);
			}
			transform.position = Vector3.Lerp(transform.position, new Vector3(move_X,transform.position.y,transform.position.z),20*Time.deltaTime);
			
		}
		else if(positionStand == Position.left)
		{			
			if(directInput == DirectionInput.Right)
			{
				positionStand = Position.middle;
				move_X += 2;
				TZ_MusicManager.Play("se_move", false);
			}
			transform.position = Vector3.Lerp(transform.position, new Vector3(move_X,transform.position.y,transform.position.z),20*Time.deltaTime);
		}
		else if(positionStand == Position.right)
		{
			if(directInput == DirectionInput.Left)
			{
				positionStand = Position.middle;
				move_X -= 2;
				TZ_MusicManager.Play("se_move", false);
			}
			transform.position = Vector3.Lerp(transform.position, new Vector3(move_X,transform.position.y,transform.position.z),20*Time.deltaTime);
		}

	}

	/// <summary>
	/// Handles wall attachment and lane changes outside the portal. CheckWall(true) pairs with the
	/// left-wall flags and CheckWall(false) with the right ones.
	/// </summary>
	void CheckLane()
	{
		//Wall
		if(checkCollider.CheckWall(true))
		{
			// Attaching to the left wall zeroes vertical velocity. It shifts 0.65, or 1.3 when
			// coming straight off the right wall, which also undoes that wall's offset: from x =
			// 0.65 on the right wall the result is -0.65.
			if(directInput == DirectionInput.Left && isLeftWall == false)
			{	
				moveDir.y = 0;
				animatorManager.animationHandle = animatorManager.ToTheWallLeft;
				
				if(!isRightWall)
				{
					move_X -= 0.65f;
				}
				else
				{
					move_X -= 1.3f;
				}
				isLeftWall = true;
				isRightWall = false;
			}
			else if(directInput == DirectionInput.Right && isLeftWall == true && checkCollider.CheckWall(false) == false)
			{
				directInput = DirectionInput.Null;
				isRightWall = false;
				isLeftWall = false;
				move_X += 0.65f;
				moveDir.y = 0;
				wallTime = 2f;
				animatorManager.animationHandle = animatorManager.JumpDown;
			}
		}
		else if(checkCollider.CheckWall(false))
		{
			if(directInput == DirectionInput.Right && isRightWall == false)
			{
				if(!isLeftWall)
				{
					move_X += 0.65f;
				}
				else
				{
					move_X += 1.3f;
				}
				moveDir.y = 0;
				isRightWall = true;
				isLeftWall = false;
				animatorManager.animationHandle = animatorManager.ToTheWallRight;
			}
			else if(directInput == DirectionInput.Left && isRightWall == true && checkCollider.CheckWall(true) == false)
			{
				moveDir.y = 0;
				isRightWall = false;
				isLeftWall = false;
				directInput = DirectionInput.Null;
				move_X -= 0.65f;
				wallTime = 2f;
				//FlyDown
				animatorManager.animationHandle = animatorManager.JumpDown;
			}
		}
		
		// When the wall the character hangs on ends, it detaches automatically and falls.
		if(!checkCollider.CheckWall(true) && isLeftWall == true)
		{
			moveDir.y = 0;
			isLeftWall = false;
			isRightWall = false;
			move_X += 0.65f;
			wallTime = 2f;
			animatorManager.animationHandle = animatorManager.JumpDown;
		}
		if(!checkCollider.CheckWall(false) && isRightWall == true)
		{
			moveDir.y = 0;
			isLeftWall = false;
			isRightWall = false;
			move_X -= 0.65f;
			wallTime = 2f;
			animatorManager.animationHandle = animatorManager.JumpDown;
		}
		
		// Ordinary lane changes of 2 units happen only when not attached to a wall; the turn
		// animation plays only on the ground.
		if(!isLeftWall && !isRightWall)
		{
			if(directInput == DirectionInput.Left)
			{
				if(characterController.isGrounded)
				{
					animatorManager.animationHandle = animatorManager.TurnLeft;
				}
				move_X -= 2;
				TZ_MusicManager.Play("se_move", false);
			}
			else if(directInput == DirectionInput.Right)
			{
				if(characterController.isGrounded)
				{
					animatorManager.animationHandle = animatorManager.TurnRight;
				}
				move_X += 2;
				TZ_MusicManager.Play("se_move", false);
			}
		}
		// While on a wall the Lerp targets wallHigh for y. Otherwise it uses the current y, so
		// vertical motion stays with the CharacterController.
		if(wallHigh < wallHighMax)
		{
			wallHigh += 10 * Time.deltaTime;
		}
		transform.position = Vector3.Lerp(transform.position, new Vector3(move_X,isLeftWall || isRightWall ? wallHigh : transform.position.y,transform.position.z),20*Time.deltaTime);

	}
	
	void QuickGround()
	{
		moveDir.y -= jumpValue *3;
	}

	/// <summary>
	/// Sets vertical velocity rather than adding to it, so a mid-fall jump always restarts at full
	/// upward speed. Each call uses up one jump.
	/// </summary>
	void Jump()
	{
		jumpNumber--;
		animatorManager.animationHandle = animatorManager.JumpUp;
		
		if(isLeftWall || isRightWall)
		{
			moveDir.y = 2.5f + jumpValue;
		}
		else
		{
			moveDir.y = jumpValue;
		}
	}

	/// <summary>
	/// Restarts the super jump coroutine by name. isSuperJump is cleared before the descent, so a
	/// new super jump can begin while falling.
	/// </summary>
	public void SuperJump()
	{
		if(!isSuperJump)
		{
			StopCoroutine("CancleSuperJump");
			animatorManager.animationHandle = animatorManager.Jump;
			StartCoroutine("CancleSuperJump");
		}
	}

	/// <summary>
	/// Disables operation, so UpdateAction stops calling MoveForward and this coroutine moves the
	/// character itself. gravity starts at 60 as upward acceleration and drops 40 per second,
	/// reaching 0 after 1.5 s. Rising stops at maxHigh; descent then reuses gravity growing 2 per
	/// second until landing, which restores gravity 20, the run camera and operation.
	/// </summary>
	IEnumerator CancleSuperJump()
	{
		isSuperJump = true;

		moveDir.y = 0;
		CameraFollow.instance.cameraMoveHandle = CameraFollow.instance.SuperJumpCamera;
		AllPlayerDataHandleScript.instance.Set_canOperation(false);

		gravity = 60;

		if(isLeftWall)
		{
			isLeftWall = false;
			move_X += 0.65f;
		}
		else if(isRightWall)
		{
			isRightWall = false;
			move_X -= 0.65f;
		}
		
		while(transform.position.y < maxHigh)
		{
			if(AllPlayerDataHandleScript.instance.gamePause == false)
			{
				moveDir.z = 0;
				moveDir += transform.TransformDirection(Vector3.forward * (speedMove+2));
				moveDir.y += gravity * Time.deltaTime;
				if(gravity > 0 )
				{
					gravity -= 40 * Time.deltaTime;
				}
				
				characterController.Move(moveDir * Time.deltaTime);
			}
			yield return null;
		}
		animatorManager.animationHandle = animatorManager.JumpDown;
		//Down
		isSuperJump = false;
		while(!GetCharacterControllerIsGrounded())
		{
			if(AllPlayerDataHandleScript.instance.gamePause == false)
			{
				moveDir.z = 0;
				moveDir += transform.TransformDirection(Vector3.forward * (speedMove+2));
				moveDir.y -= gravity * Time.deltaTime;
				gravity += 2 * Time.deltaTime;
				if(directInput == DirectionInput.Left)
				{
					move_X -= 2;
					
				}else if(directInput == DirectionInput.Right)
				{
					move_X += 2;
				}
				transform.position = Vector3.Lerp(transform.position, new Vector3(move_X,transform.position.y,transform.position.z),20*Time.deltaTime);
				characterController.Move(moveDir * Time.deltaTime);
			}
			yield return null;
		}
		gravity = 20;
		CameraFollow.instance.cameraMoveHandle = CameraFollow.instance.Run;
		AllPlayerDataHandleScript.instance.Set_canOperation(true);
	}

	/// <summary>
	/// Replaces rather than stacks a running sprint by stopping CancelSprint first. Operation is
	/// disabled so UpdateAction stops moving the character during the sprint.
	/// </summary>
	public void Sprint(float speed,float time)
	{
		StopCoroutine("CancelSprint");
		AllPlayerDataHandleScript.instance.Set_canOperation(false);
		AllPlayerDataHandleScript.instance.Set_speed(speed);
		timeSprint = time;
		canRayCheck = false;
		StartCoroutine("CancelSprint");
	}

	/// <summary>
	/// Moves forward at the sprint speed each frame for the given seconds, then restores
	/// normalspeed, operation and ray checks.
	/// </summary>
	IEnumerator CancelSprint()
	{
		while(timeSprint > 0)
		{
			moveDir.z = 0;
			moveDir += transform.TransformDirection(Vector3.forward * AllPlayerDataHandleScript.instance.speed);
			characterController.Move(moveDir * Time.deltaTime);
			timeSprint -= 1 * Time.deltaTime;
			yield return null;
		}
		AllPlayerDataHandleScript.instance.Set_speed(AllPlayerDataHandleScript.instance.normalspeed);
		AllPlayerDataHandleScript.instance.Set_canOperation(true);
		canRayCheck = true;

	}

	public bool GetCharacterControllerIsGrounded()
	{
		return characterController.isGrounded;
	}

	/// <summary>
	/// Ends any super jump still driving movement, then opens the relive alert.
	/// </summary>
	void GameOver()
	{
		StopCoroutine ("CancleSuperJump");
		GameManager.instance.OpenAlert("Prefab/Ui/Battle/Relive");
	}

	/// <summary>
	/// Setting life to 0 makes UpdateAction's loop exit on its next check.
	/// </summary>
	public void OutOffGame()
	{
		AllPlayerDataHandleScript.instance.Set_playerLife ( 0 );
		transform.FindChild ( "effect_doubleJump" ).gameObject.SetActive ( false );
		ResetData ();
		MusicManagera.TZ_MusicManager.PlayFadeAll("m_mainmenu", true);
	}

	public void BackGame()
	{
		AllPlayerDataHandleScript.instance.Set_gamePause(false);
		animatorManager.heroAnimator.speed = 1.3f;
	}

	/// <summary>
	/// Unpauses first, then resets this controller, the collider checker, the camera, the scene
	/// builder and the player data.
	/// </summary>
	private void ResetData()
	{
		BackGame();
		CameraFollow.instance.cameraMoveHandle = CameraFollow.instance.Idle;
		Reset();
		checkCollider.Reset();
		CameraFollow.instance.Reset();
		SceneCreateScript.instance.Reset();
		AllPlayerDataHandleScript.instance.Reset();
	}

	/// <summary>
	/// Snaps x to an even lane by truncating, then subtracting 1 from odd values: 3.7 becomes 3
	/// then 2, and -1.4 becomes -1 then -2. The character is lifted 0.5, gets a 6 s umbrella, and
	/// has life set from SUPER_LIFE_INIT. UpdateAction is restarted because the earlier loop ended
	/// at death.
	/// </summary>
	public void Rebirth()
	{
		isSuperJump = false;
		
		Vector3 rebirthPosition = checkCollider.CheckRebirthPosition();
		
		StopCoroutine("CancleSuperJump");
		StopCoroutine("JumpDouble");
		temporaryStateList.Remove(TempState.jumpDouble);
		transform.FindChild ( "effect_doubleJump" ).gameObject.SetActive ( false );

		gravity = 20;

		rebirthPosition.x = (int)rebirthPosition.x;
		if((int)rebirthPosition.x%2 != 0)
		{
			rebirthPosition.x = (int)rebirthPosition.x -1;
		}

		rebirthPosition.y += 0.5f;
		
		UseTempStata(TempState.umbrella,6f);
		
		move_X = rebirthPosition.x;
		transform.position = rebirthPosition;
		
		GameRule gameRule = AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.SUPER_LIFE_INIT) as GameRule;
		AllPlayerDataHandleScript.instance.Set_playerLife((int)gameRule.ruleValue);
		animatorManager.animationHandle = animatorManager.Relive;
		
		StopCoroutine("UpdateAction");
		StartCoroutine("UpdateAction");
		
		CameraFollow.instance.cameraMoveHandle = CameraFollow.instance.Run;
		AllPlayerDataHandleScript.instance.Set_canOperation(true);
		
		PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_LIFE);
		PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_ENERGY);

	}


	/// <summary>
	/// Needs energy and the ready flag. While running, any target gets the ground attack; while
	/// jumping, only a FlyMonster target is attacked, with attacked5 and the HighATK hang time.
	/// Both paths start the cooldown.
	/// </summary>
	public void Attack(GameObject target)
	{
		if(energy > 0)
		{
			if(animatorManager.animatorState == AnimatorManager.AnimatorState.stateRun && isAkt)
			{

				MusicManagera.TZ_MusicManager.Play("se_hit", false);
				StartCoroutine("AtkTime");
				animatorManager.animationHandle = animatorManager.attacked1;

				StartCoroutine(AttackEffect(target));
			}

			if(animatorManager.animatorState == AnimatorManager.AnimatorState.stateJumpUp || animatorManager.animatorState == AnimatorManager.AnimatorState.stateJumpDown )
			{
				if(isAkt)
				{
					if(target.tag == "FlyMonster")
					{
						MusicManagera.TZ_MusicManager.Play("se_hit", false);
						StartCoroutine("HighATK");
						StartCoroutine("AtkTime");
						animatorManager.animationHandle = animatorManager.attacked5;
						StartCoroutine(AttackEffect(target));
					}
				}
			}
		}
	}

	/// <summary>
	/// Blocks attacks until atkTime counts down to 0, then reloads it from the ATK_TIME rule for
	/// the next attack.
	/// </summary>
	private System.Collections.IEnumerator AtkTime()
	{
		isAkt = false ;
		while(atkTime>0)
		{
			atkTime -= Time.deltaTime;
			yield return null;
		}
		GameRule gameRule = AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.ATK_TIME) as GameRule;
		atkTime = gameRule.ruleValue;
		isAkt = true;
	}
	/// <summary>
	/// Lowers gravity to 6 for 0.6 s so the character hangs in the air during an air attack, then
	/// sets it back to 20.
	/// </summary>
	private System.Collections.IEnumerator HighATK()
	{
		gravity = 6;
		float time  = 0.6f;
		while(time>0)
		{
			time -= 1*Time.deltaTime;
			yield return null;
		}
		gravity = 20;
	}

	/// <summary>
	/// Waits a frame, then grants one extra jump. It uses the first stopped bullet, or bullet[0] if
	/// none is stopped, and spawns it 0.5 above and 1 ahead. FlyMonster targets get a homing shot
	/// after 0.1 s and Monster targets a straight shot; energy is spent and the HUD refreshed for
	/// any tag.
	/// </summary>
	private System.Collections.IEnumerator AttackEffect(GameObject target)
	{

		yield return null;

		jumpNumber ++;

		GameObject freeBullet = bullet[0];
		BulletControl freeBulletControl= bulletControl[0];
		
		for(int i = 0 ; i < 5; i ++)
		{
			if(bulletControl[i].isStop )
			{
				freeBullet = bullet[i];
				freeBulletControl = bulletControl[i];
				break;
			}
		}
		
		freeBullet.transform.position = new Vector3(transform.position.x,transform.position.y+0.5f,transform.position.z+1);
		if(target.tag=="FlyMonster")
		{
			yield return new WaitForSeconds(0.1f);
			freeBulletControl.FlyBulletMove(target);
		}
		else if(target.tag=="Monster")
		{
			freeBulletControl.BulletMove();
		}
		
		if(energy > 0)
		{
			energy --;
		}
		PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_ENERGY);
		
	}

	public void Hurt()
	{
		animatorManager.animationHandle = animatorManager.Hurt;
	}

	
	/// <summary>
	/// For each state, stops its coroutine and replaces the stored time instead of adding to it,
	/// then restarts the coroutine. Calling with 6 then 3 leaves 3 seconds.
	/// </summary>
	public void UseTempStata(TempState state,float time)
	{
			switch(state)
			{
				//Fire
		      		case TempState.fire:
					StopCoroutine ( "Fire" );
					if(temporaryStateList.ContainsKey(TempState.fire))
				   	{
						temporaryStateList.Remove(TempState.fire);
					}
					temporaryStateList.Add(TempState.fire,time);
					StartCoroutine("Fire");
				break;
				//DoubleJump
		        	case TempState.jumpDouble:
					StopCoroutine ( "JumpDouble" );
					if(temporaryStateList.ContainsKey(TempState.jumpDouble))
					{
						temporaryStateList.Remove(TempState.jumpDouble);
					}
					temporaryStateList.Add(TempState.jumpDouble,time);
					StartCoroutine("JumpDouble");
				break;
				//Umbrella
		        	case TempState.umbrella:
					StopCoroutine ( "Umbrella" );
					if(temporaryStateList.ContainsKey(TempState.umbrella))
					{
						temporaryStateList.Remove(TempState.umbrella);
					}
					temporaryStateList.Add(TempState.umbrella,time);
					StartCoroutine("Umbrella");
				break;
				//Alchemy
				case TempState.alchemy:
					StopCoroutine ( "Alchemy" );
					if(temporaryStateList.ContainsKey(TempState.alchemy))
					{
						temporaryStateList.Remove(TempState.alchemy);
					}
					temporaryStateList.Add(TempState.alchemy,time);
					StartCoroutine("Alchemy");
				break;
				default:
				break;
				}
	}

	/// <summary>
	/// While fire time remains and the game is not paused, every detected monster is moved to
	/// clonePos and killed, with a fire effect placed at it (3 below for flying ones). effIndex
	/// counts across the whole activation, so once the five pooled effects are used each further
	/// kill instantiates a copy of effFire[0].
	/// </summary>
	IEnumerator Fire()
	{

		int effIndex = 0;
		while(temporaryStateList.ContainsKey(TempState.fire) && temporaryStateList[TempState.fire] > 0)
		{
			if(AllPlayerDataHandleScript.instance.gamePause == false)
			{
				List<GameObject> monsters = checkCollider.CheckMonster(false);
				List<GameObject> flyMonsters = checkCollider.CheckMonster(true);

				for(int i = 0; i < monsters.Count; i++)
				{
					if(effIndex < effFire.Count)
					{
						effFire[effIndex].transform.position = monsters[i].transform.position;
					}
					else
					{
						GameObject effF = Instantiate(effFire[0]);
						effF.transform.SetParent(transform.parent.FindChild("TempGameObj"));
						effF.transform.position = monsters[i].transform.position;
						effFire.Add(effF);
					}
					monsters[i].transform.position = SceneCreateScript.instance.clonePos;

					monsters[i].GetComponent<MonsterControl>().Dead();
					effIndex ++;
				}
				for(int i = 0; i < flyMonsters.Count; i++)
				{
					if(effIndex < effFire.Count)
					{
						effFire[effIndex].transform.position = new Vector3(flyMonsters[i].transform.position.x,flyMonsters[i].transform.position.y-3,flyMonsters[i].transform.position.z);
					}
					else
					{
						GameObject effF = Instantiate(effFire[0]);
						effF.transform.SetParent(transform.parent);
						effF.transform.position = new Vector3(flyMonsters[i].transform.position.x,flyMonsters[i].transform.position.y-3,flyMonsters[i].transform.position.z);
						effFire.Add(effF);
					}
					flyMonsters[i].GetComponent<FlyMonsterControl>().Dead();

					effIndex ++;
				}
				temporaryStateList[TempState.fire] -= 1*Time.deltaTime;
			}
			yield return null;
		}

		temporaryStateList.Remove(TempState.fire);
	}

	/// <summary>
	/// Grants two jumps at once and shows the double-jump effect. The timer only runs while
	/// unpaused, and at the end the count drops back to 1.
	/// </summary>
	IEnumerator JumpDouble()
	{
		jumpNumber = 2;
		transform.FindChild ( "effect_doubleJump" ).gameObject.SetActive ( true );
		while(temporaryStateList.ContainsKey(TempState.jumpDouble) && temporaryStateList[TempState.jumpDouble] > 0)
		{
			if(AllPlayerDataHandleScript.instance.gamePause == false)
			{
				temporaryStateList[TempState.jumpDouble] -= 1*Time.deltaTime;
			}
			yield return null;
		}

		jumpNumber = 1;
		transform.FindChild ( "effect_doubleJump" ).gameObject.SetActive ( false );
		temporaryStateList.Remove(TempState.jumpDouble);
	}

	/// <summary>
	/// Shows the shield effect for the stored time, counting only unpaused frames, then removes the
	/// entry and hides the effect.
	/// </summary>
	IEnumerator Umbrella()
	{
		transform.FindChild ( "effect_shield" ).gameObject.SetActive ( true );
		while(temporaryStateList.ContainsKey(TempState.umbrella) && temporaryStateList[TempState.umbrella] > 0)
		{
			if(AllPlayerDataHandleScript.instance.gamePause == false)
			{
				temporaryStateList[TempState.umbrella] -= 1*Time.deltaTime;
			}
			yield return null;
		}
		temporaryStateList.Remove(TempState.umbrella);
		transform.FindChild ( "effect_shield" ).gameObject.SetActive ( false );
	}

	/// <summary>
	/// Like Fire, but only monsters whose isInit is true are converted. Each gets a gold bag (2
	/// below for flying ones) and a light effect destroyed after 3 s. goldIndex advances for every
	/// detected monster, including skipped ones.
	/// </summary>
	IEnumerator Alchemy()
	{
		int goldIndex = 0;
		while(temporaryStateList.ContainsKey(TempState.alchemy) && temporaryStateList[TempState.alchemy] > 0)
		{
			if(AllPlayerDataHandleScript.instance.gamePause == false)
			{
				List<GameObject> monsters = checkCollider.CheckMonster(false);
				List<GameObject> flyMonsters = checkCollider.CheckMonster(true);
				
				for(int i = 0; i < monsters.Count; i++)
				{
					if(monsters[i].GetComponent<MonsterControl>().isInit == true)
					{
						if(goldIndex < golds.Count)
						{
							golds[goldIndex].transform.position = monsters[i].transform.position;
						}
						else
						{
							GameObject gold = Instantiate(golds[0]);
							gold.transform.SetParent(transform.parent.FindChild("TempGameObj"));
							gold.transform.position = monsters[i].transform.position;
							golds.Add(gold);
						}
						GameObject eff = Instantiate(Resources.Load<GameObject>("Prefab/Effect/Effect_lightCombo/guangshu"));
						eff.transform.SetParent(transform.parent);
						eff.transform.position = monsters[i].transform.position;
						Destroy(eff,3);
						monsters[i].transform.position = SceneCreateScript.instance.clonePos;
							
						monsters[i].GetComponent<MonsterControl>().Dead();
					}
					goldIndex ++;
				}
				for(int i = 0; i < flyMonsters.Count; i++)
				{
					if(flyMonsters[i].GetComponent<FlyMonsterControl>().isInit == true)
					{
						if(goldIndex < golds.Count)
						{
							golds[goldIndex].transform.position = new Vector3(flyMonsters[i].transform.position.x,flyMonsters[i].transform.position.y-2 , flyMonsters[i].transform.position.z);
						}
						else
						{
							GameObject coin = Instantiate(golds[0]);
							coin.transform.SetParent(transform.parent.FindChild("TempGameObj"));
							coin.transform.position = new Vector3(flyMonsters[i].transform.position.x,flyMonsters[i].transform.position.y-2 , flyMonsters[i].transform.position.z);
							golds.Add(coin);
						}

						GameObject eff = Instantiate(Resources.Load<GameObject>("Prefab/Effect/Effect_lightCombo/guangshu"));
						eff.transform.SetParent(transform.parent);
						eff.transform.position = flyMonsters[i].transform.position;
						Destroy(eff,3);
						flyMonsters[i].GetComponent<FlyMonsterControl>().Dead();
					}
					goldIndex ++;
				}
				temporaryStateList[TempState.alchemy] -= 1*Time.deltaTime;
			}
			yield return null;
		}
		
		temporaryStateList.Remove(TempState.alchemy);
	}
}
