/*
 * Drives the hero's Animator as a per-frame state machine. Update calls whatever method
 * animationHandle points at. Each such method plays its clip once on entry, then polls the clip's
 * progress or the Controller's grounded flag and hands animationHandle to the next method.
 * animatorState records which entry block last ran, so a clip starts only when a method is reached
 * from a different state. Along the way the methods toggle the child named yanwu, reshape the
 * Controller's CharacterController, adjust Controller fields such as isRoll, move_X and wallTime,
 * and report player states to AllPlayerDataHandleScript. Because animationHandle is public, any of
 * these methods can be started from outside by assigning it.
 */
using UnityEngine;

public class AnimatorManager : MonoBehaviour
{
	
	/// <summary>
	/// Each method compares against one value here, so its entry block runs once per change of
	/// state. Jump and JumpUp share stateJumpUp. JumpSecond has its own value, so calling it during
	/// a first jump passes the guard and replays "jump" from the start.
	/// </summary>
	public enum AnimatorState : int
	{
		stateIdle1,
		stateTurnBack,
		stateRun,
		stateJumpInPortal,
		stateTurnLeft,
		stateTurnRight,
		stateJumpUp,
		stateJumpSecond,
		stateJumpDown, 
		stateRoll,
		stateDead,
		stateOutPortalRoll,
		stateLeftStagger,
		stateRightStagger,
		stateOverLose,
		stateOverSuccess, 
		stateSprint,
		stateAttack1,
		stateAttack5,
		stateRelive,
		stateflyOverWallRight,
		stateflyOverWallLeft,
		stateRollEnd,
		statefly,
		stateIdle2,
		stateIdle3,
		stateIdle4,
		towallLeft,
		towallRight,
		stateCollisioned,
		stateHurt,
		stateRollSecond
	}
	public delegate void AnimationHandle ();
	/// <summary>
	/// Its default is stateIdle1, the first member, so on the first frame Idle1's entry block is
	/// skipped unless this field already holds another value.
	/// </summary>
	public AnimatorState animatorState;
	/// <summary>
	/// Update invokes this every frame; while it is null no animation logic runs. Start sets it to
	/// Idle1.
	/// </summary>
	public AnimationHandle animationHandle;

	private Controller controller;


	[HideInInspector]
	public Animator heroAnimator;
	   
	void Start ()
	{
		// Every handler below dereferences these two components, so the object needs both a
		// Controller and an Animator.
		controller = GetComponent<Controller>();
		heroAnimator = GetComponent<Animator> ();
		animationHandle = Idle1;
		// 1.3 is the normal playback speed; Run, JumpUp, JumpDown, RollSecond, attacked5 and both
		// wall starts set it back to 1.3 after faster clips.
		heroAnimator.speed = 1.3f;

	}

	
	// Update is called once per frame
	void Update ()
	{
		if (animationHandle != null) {
			// The delegate is read once per call, so a handler that reassigns animationHandle
			// takes effect from the next frame.
			animationHandle ();
		}
	}
	public void Idle1 ()
	{
		if (animatorState != AnimatorState.stateIdle1) {
			animatorState = AnimatorState.stateIdle1;
			// Play with layer 0 and normalized time 0 restarts the clip from its beginning even if
			// it is already playing.
			heroAnimator.Play ("land_idle", 0, 0);
			transform.FindChild ("yanwu").gameObject.SetActive (false);
			AllPlayerDataHandleScript.instance.Set_playerState (AllPlayerDataHandleScript.PlayerState.Idle);	
		}
	}
	public void Idle2 ()
	{
		if (animatorState != AnimatorState.stateIdle2) {
			animatorState = AnimatorState.stateIdle2;
			transform.FindChild ("yanwu").gameObject.SetActive (false);
			heroAnimator.Play ("land_1", 0, 0);
			AllPlayerDataHandleScript.instance.Set_playerState (AllPlayerDataHandleScript.PlayerState.Idle);	

		}
	}
	public void Idle3 ()
	{
		if (animatorState != AnimatorState.stateIdle3) {
			animatorState = AnimatorState.stateIdle3;
			transform.FindChild ("yanwu").gameObject.SetActive (false);
			heroAnimator.Play ("land_2", 0, 0);
			AllPlayerDataHandleScript.instance.Set_playerState (AllPlayerDataHandleScript.PlayerState.Idle);	
		}
	}
	/// <summary>
	/// Unlike Idle1 to Idle3, this leaves yanwu as it is; none of the idle handlers moves on by
	/// itself.
	/// </summary>
	public void Idle4 ()
	{

		if (animatorState != AnimatorState.stateIdle4) {
			animatorState = AnimatorState.stateIdle4;
			heroAnimator.Play ("land_3", 0, 0);
			AllPlayerDataHandleScript.instance.Set_playerState (AllPlayerDataHandleScript.PlayerState.Idle);	

		}
		
	}
	/// <summary>
	/// On finishing, this hands over to Run and reports PlayerState.Run itself, since Run reports
	/// no player state.
	/// </summary>
	public void TurnBack ()
	{
		if (animatorState != AnimatorState.stateTurnBack) {
			animatorState = AnimatorState.stateTurnBack;
			heroAnimator.Play ("", 0, 0);
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = Run;
				AllPlayerDataHandleScript.instance.Set_playerState(AllPlayerDataHandleScript.PlayerState.Run);
			}
		}
	}
	public void JumpInPortal ()
	{
		if (animatorState != AnimatorState.stateJumpInPortal) {
			animatorState = AnimatorState.stateJumpInPortal;
			heroAnimator.Play ("", 0, 0);
			AllPlayerDataHandleScript.instance.Set_playerState(AllPlayerDataHandleScript.PlayerState.JumpInPortal);
		}
	}
	public void Run ()
	{
		// yanwu is hidden on every frame, not only on entry, so it stays off the whole time
		// running lasts.
		transform.FindChild ("yanwu").gameObject.SetActive (false);
		if (animatorState != AnimatorState.stateRun) {
			animatorState = AnimatorState.stateRun;
			heroAnimator.Play ("run", 0, 0);
			// Entering the run sets the CharacterController to center y 0.78 and height 1.5, and
			// places the child named GameObject at local (0, 1.5, 0.338).
			controller.characterController.center=new Vector3(0f, 0.78f, 0f);	
			controller.characterController.height=1.5f;
			transform.FindChild("GameObject").transform.localPosition=new Vector3(0f,1.5f,0.338f);
			heroAnimator.speed = 1.3f;
		}

	}
	public void JumpUp ()
	{
		transform.FindChild ("yanwu").gameObject.SetActive (false);
		if (animatorState != AnimatorState.stateJumpUp) {
			animatorState = AnimatorState.stateJumpUp;
			heroAnimator.Play ("jump", 0, 0);
			heroAnimator.speed = 1.3f;
		}
		// Play takes effect at the animator's next update, so in the frame of the call the current
		// state can still be the old clip; testing IsName first keeps the old clip's
		// normalizedTime from ending this one early. A value above 0.95 means 95% through the
		// clip's first pass.
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("jump")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = JumpDown;
			}
		}
	}

	public void JumpSecond ()
	{
		transform.FindChild ("yanwu").gameObject.SetActive (false);
		if (animatorState != AnimatorState.stateJumpSecond) {
			animatorState = AnimatorState.stateJumpSecond;
			heroAnimator.Play ("jump", 0, 0);
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("jump")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = JumpDown;
			}
		}
	}

	public void JumpDown ()
	{
		if (animatorState != AnimatorState.stateJumpDown) {
			animatorState = AnimatorState.stateJumpDown;
			// A cross-fade of duration 0 switches to "down" at once; the state lasts until the
			// Controller reports grounding, not for a clip length.
			heroAnimator.CrossFade ("down", 0);
			heroAnimator.speed = 1.3f;
		}
		if (controller.GetCharacterControllerIsGrounded ()) {
			animationHandle =Run;
		}
	}
	
	public void TurnLeft ()
	{
		if (animatorState != AnimatorState.stateTurnLeft) {
			animatorState = AnimatorState.stateTurnLeft;
			heroAnimator.Play ("moveLeft");
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("moveLeft")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = Run;
			}
		}
	}
	
	public void TurnRight ()
	{
		if (animatorState != AnimatorState.stateTurnRight) {
			animatorState = AnimatorState.stateTurnRight;
			heroAnimator.Play ("moveRight");
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("moveRight")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = Run;
			}
		}
	}
	public void LeftStagger ()
	{
		if (animatorState != AnimatorState.stateLeftStagger) {
			animatorState = AnimatorState.stateLeftStagger;
			// Both stagger directions use the same clip and differ only in animatorState.
			heroAnimator.Play ("stagger");
		}
		
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("stagger")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = Run;
			}
		}
		
	}
	public void RightStagger ()
	{
		if (animatorState != AnimatorState.stateRightStagger) {
			animatorState = AnimatorState.stateRightStagger;
			heroAnimator.Play ("stagger");
		}
		
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("stagger")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = Run;
			}
		}
	}
	public void RollSecond ()
	{
		// yanwu is shown only while grounded, checked every frame; RollEnd hides it again.
		if(controller.GetCharacterControllerIsGrounded()){
			transform.FindChild("yanwu").gameObject.SetActive(true);
		}
		if (animatorState != AnimatorState.stateRollSecond) {
			animatorState = AnimatorState.stateRollSecond;
			heroAnimator.Play ("RollSecond");
			heroAnimator.speed = 1.3f;
		}
		
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("RollSecond")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.97f) {
				controller.isRoll = false;
				animationHandle = RollEnd;
			}
		} else {
			// isRoll is set on frames where RollSecond is not yet reported as current, and cleared
			// at 97%, just before RollEnd takes over.
			controller.isRoll = true;
		}
	}
	public void Roll ()
	{
		if(controller.GetCharacterControllerIsGrounded()){
			transform.FindChild("yanwu").gameObject.SetActive(true);
		}
		if (animatorState != AnimatorState.stateRoll) {
			animatorState = AnimatorState.stateRoll;
			heroAnimator.Play ("roll");
		}

		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("roll")) {
			// The hand-over comes at 45% of "roll", so only the first part of that clip plays
			// before RollSecond.
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.45f) {
				animationHandle = RollSecond;
			}
		} 


	}
	public void RollEnd ()
	{
		transform.FindChild("yanwu").gameObject.SetActive(false);
		if (animatorState != AnimatorState.stateRollEnd) {
			animatorState = AnimatorState.stateRollEnd;
			heroAnimator.Play ("RollSecondEnd");
			
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("RollSecondEnd")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = Run;
			}
		}
	}
	/// <summary>
	/// Dead, Lose and Success set no next handler, so each holds until animationHandle is
	/// reassigned.
	/// </summary>
	public void Dead ()
	{
		if (animatorState != AnimatorState.stateDead) {
			animatorState = AnimatorState.stateDead;
			heroAnimator.Play ("dead");

		}
	}
	public void OutPotalRoll ()
	{
		if (animatorState != AnimatorState.stateOutPortalRoll) {
			animatorState = AnimatorState.stateOutPortalRoll;
			heroAnimator.Play ("");
		}
	}
	public void attacked1 ()
	{
		// "attack3" plays at speed 2.5. On finishing, speed rises to 10 for the step into Run,
		// whose entry block sets 1.3 on the next Update because animatorState is still
		// stateAttack1.
		if (animatorState != AnimatorState.stateAttack1) {
			animatorState = AnimatorState.stateAttack1;
			heroAnimator.Play ("attack3");
			heroAnimator.speed = 2.5f;
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("attack3")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				heroAnimator.speed = 10f;
				animationHandle = Run;
			}
		}
	}
	public void attacked5 ()
	{
		if (animatorState != AnimatorState.stateAttack5) {
			animatorState = AnimatorState.stateAttack5;
			heroAnimator.Play ("attack2");
			// "attack2" plays at speed 10; speed returns to 1.3 before JumpDown takes over at 95%.
			heroAnimator.speed = 10f;

		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("attack2")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				heroAnimator.speed = 1.3f;
				animationHandle = JumpDown;
			}
		}
	}

	public void Sprint ()
	{
		if (animatorState != AnimatorState.stateSprint) {
			animatorState = AnimatorState.stateSprint;
			heroAnimator.Play ("pick_ups");
		}
		// The sprint timer is read through Controller.instance, not the cached controller; once it
		// drops below 0.05 the sprint clip gives way to Run.
		if (Controller.instance.timeSprint < 0.05f) {
			animationHandle = Run;
		}
	}
	
	public void Lose ()
	{
		if (animatorState != AnimatorState.stateOverLose) {
			animatorState = AnimatorState.stateOverLose;
			heroAnimator.Play ("over_lose");
		}
	}
	
	public void Success ()
	{
		if (animatorState != AnimatorState.stateOverSuccess) {
			animatorState = AnimatorState.stateOverSuccess;
			heroAnimator.Play ("over_success");
		}
	}
	public void Hurt ()
	{
		if (animatorState != AnimatorState.stateHurt) {
			animatorState = AnimatorState.stateHurt;
			animationHandle = Run;

		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = Run;
			}
		}
	}
	public void Relive ()
	{
		transform.FindChild ("yanwu").gameObject.SetActive (false);
		if (animatorState != AnimatorState.stateRelive) {
			animatorState = AnimatorState.stateRelive;
			heroAnimator.Play ("relive");
			
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("relive")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
				animationHandle = Run;
			}
		}
	}
	public void ToTheWallLeft(){
		if (animatorState != AnimatorState.towallLeft) {
			animatorState = AnimatorState.towallLeft;
			// This reuses "attack2" as the wall start at speed 1.3 instead of attacked5's 10, and
			// passes to flyWallLeft at 45%.
			heroAnimator.CrossFade("attack2",0);
			heroAnimator.speed=1.3f;
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("attack2")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.45f) {
				animationHandle =flyWallLeft;
			}
			
		}
		
	}
	public void flyWallLeft ()
	{
		transform.FindChild("yanwu").gameObject.SetActive(false);
		if (animatorState != AnimatorState.stateflyOverWallLeft) {
			animatorState = AnimatorState.stateflyOverWallLeft;
			heroAnimator.CrossFade ("flyOverWall_L",0);

		}
		// On landing this clears isLeftWall, lowers move_X by 0.65 (0 becomes -0.65) and sets
		// wallTime to 2; the right-side version adds 0.65 and sets 4.
		if(controller.GetCharacterControllerIsGrounded()){
			animationHandle= Run;
			controller.isLeftWall=false;
			controller.move_X-=0.65f;
			controller.wallTime=2f;
		}
	}
	public void ToTheWallRight(){
		if (animatorState != AnimatorState.towallRight) {
			animatorState = AnimatorState.towallRight;
			heroAnimator.CrossFade("attack2",0);
			heroAnimator.speed=1.3f;
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("attack2")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.45f) {
				animationHandle =flyWallRight;
			}
			
		}
		
	}
	public void flyWallRight ()
	{
		transform.FindChild("yanwu").gameObject.SetActive(false);
		if (animatorState != AnimatorState.stateflyOverWallRight) {
			animatorState = AnimatorState.stateflyOverWallRight;
			heroAnimator.CrossFade ("flyOverWall_R",0);
		}
		if(controller.GetCharacterControllerIsGrounded()){
			animationHandle= Run;
			controller.isRightWall=false;
			controller.move_X+=0.65f;
			controller.wallTime=4f;
		}
	}
	public void fly(){
		if (animatorState != AnimatorState.statefly) {
			animatorState = AnimatorState.statefly;
			heroAnimator.CrossFade ("fly",0);
		}
		// "fly" holds for as long as the Controller reports no ground contact.
		if(controller.GetCharacterControllerIsGrounded()){
			animationHandle= Run;
		}

	}
	/// <summary>
	/// This shares stateJumpUp with JumpUp, so switching between the two does not replay "jump".
	/// </summary>
	public void Jump ()
	{
		transform.FindChild ("yanwu").gameObject.SetActive (false);
		if (animatorState != AnimatorState.stateJumpUp) {
			animatorState = AnimatorState.stateJumpUp;
			heroAnimator.Play ("jump", 0, 0);
		}
		if (heroAnimator.GetCurrentAnimatorStateInfo (0).IsName ("jump")) {
			if (heroAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f) {
			}
		}
	}
}
