/*
 * Runs a per-frame animation state machine shared by ground and flying monsters: the control
 * scripts assign monsterAnimationHandle, and Update calls it every frame. Each handler plays its
 * clip only on entry, detected by comparing monsterAnimatorState, so repeated calls do not restart
 * the clip. The attack and hurt handlers switch the handle themselves once their clip passes 95%.
 */
using UnityEngine;

public class MonsterAnimator : MonoBehaviour
{
	// 暂时支持飞行的怪兽
	public enum MonsterAnimatorState
	{
		stateFlyIdle,
		stateFlyRun,
		stateFlyAttack,

		stateLandIdle,
		stateLandDead,
		stateLandAttack,
		stateLandRun,

        stateCollisioned,

        stateLandHurt
	}

	public delegate void MonsterAnimationHandle ();

	// 当前怪兽状态
	public  MonsterAnimatorState monsterAnimatorState;
	public  MonsterAnimationHandle monsterAnimationHandle;

	[HideInInspector]
    public Animator monsterAnimator;
    
	MonsterControl monsterControl;
	FlyMonsterControl flymonsterControl;

	void Start ()
	{
		// Both control components are looked up. A monster that has only one of them leaves the
		// other null, so FlyAttacked needs FlyMonsterControl and LandAttacked needs
		// MonsterControl.
		monsterAnimator = GetComponent<Animator>();
		monsterControl = GetComponent<MonsterControl>();
		flymonsterControl = GetComponent<FlyMonsterControl>();
		monsterAnimator.speed = 1.6f;
		monsterAnimationHandle = FlyIdle;
	}

	void Update ()
	{
		// A null handle simply skips the frame.
		if(monsterAnimationHandle != null)
		{
			monsterAnimationHandle();
		}
	}

	// 飞行怪兽待机
	public void FlyIdle()
	{
		if(monsterAnimatorState != MonsterAnimatorState.stateFlyIdle)
		{
			monsterAnimatorState = MonsterAnimatorState.stateFlyIdle;
			// Playing on layer 0 at normalized time 0 restarts the clip from its beginning.
			monsterAnimator.Play("Fly_Idle", 0, 0);
		}
	}

	// 飞行怪兽被攻击
	public void FlyAttacked()
	{
		if(monsterAnimatorState != MonsterAnimatorState.stateFlyAttack)
		{
			monsterAnimatorState = MonsterAnimatorState.stateFlyAttack;
			monsterAnimator.Play("Fly_Att");
			// The lunge starts once, on entry to the attack state, and not on every frame the
			// handler runs.
			flymonsterControl.AtkJudge();
		}
		if(monsterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Fly_Att"))
		{
			// This checks the reported current state, so during a transition into Fly_Att the
			// handle stays unchanged until that state is current.
			if(monsterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f)
			{
				monsterAnimationHandle = FlyIdle;
			}
		}
	}

	// 飞行怪兽奔跑
	public void FlyRun()
	{
		if(monsterAnimatorState != MonsterAnimatorState.stateFlyRun)
		{
			monsterAnimatorState = MonsterAnimatorState.stateFlyRun;
			// Plays the same clip as FlyIdle but records a different state, so switching between
			// the two restarts the clip.
			monsterAnimator.Play("Fly_Idle", 0, 0);
		}
	}

	// 地面怪兽待机
	public void LandIdle()
	{
		if(monsterAnimatorState != MonsterAnimatorState.stateLandIdle)
		{
			monsterAnimatorState = MonsterAnimatorState.stateLandIdle;
			monsterAnimator.Play("Land_Idle", 0, 0);
		}
	}

	// 地面怪兽奔跑
	public void LandRun()
	{
        if (monsterAnimatorState != MonsterAnimatorState.stateLandRun)
		{
			monsterAnimatorState = MonsterAnimatorState.stateLandRun;
			monsterAnimator.Play("Land_Run", 0, 0);
		}
	}

    // 地面怪兽死亡
    public void LandDead()
    {
        if (monsterAnimatorState != MonsterAnimatorState.stateLandDead)
        {
            monsterAnimatorState = MonsterAnimatorState.stateLandDead;
            // LandDead never reassigns the handle, so the monster stays in this state until a
            // control script changes it.
            monsterAnimator.Play("Land_Dead");

        }
    }

	//// 地面怪兽被攻击（Corutine：ConstAttackSetAnimatorInvoke  with land Status）
	public void LandAttacked()
	{
		if(monsterAnimatorState != MonsterAnimatorState.stateLandAttack)
		{
            monsterAnimatorState = MonsterAnimatorState.stateLandAttack;
            monsterAnimator.Play("Land_Atk");
            // On entry the ground control's AtkJudge is called once.
            monsterControl.AtkJudge();
		}
		if(monsterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Land_Atk"))
		{
			if(monsterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f)
			{
				// After the attack clip passes 95%, the handle returns to running.
				monsterAnimationHandle = LandRun;
			}
		}
	}

    public void LandHurt()
    {
        if (monsterAnimatorState != MonsterAnimatorState.stateLandHurt)
        {
            monsterAnimatorState = MonsterAnimatorState.stateLandHurt;
            monsterAnimator.Play("Land_Hurt");
        }

        if (monsterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Land_Hurt"))
        {
            if (monsterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f)
            {
                // After the hurt clip passes 95%, the handle returns to running, the same as after
                // an attack.
                monsterAnimationHandle = LandRun;
            }
        }
    }
}
