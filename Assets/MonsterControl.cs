/*
 * Drives one lane-based enemy. Awake caches the tagged Player and its Controller, and InitMonster
 * loads attack, HP and trigger distance from the config tables for the current level. Only after
 * that does Update run, calling Move while HP is above zero and Dead once it reaches zero, and
 * freezing the animator during a pause. Move advances the monster along -z when the player is
 * near, and CheckIsAttack asks the Controller to attack or sets the hit animation. A lunge started
 * by AtkJudge ends in AttackSuccess or, under the player's umbrella state, in Dead. Coroutines are
 * started and stopped by name, and Dead, AttackSuccess and OnHurt2 finish by moving the monster to
 * SceneCreateScript's clonePos.
 */
using LitJson;
using System.Collections;
using UnityEngine;

public class MonsterControl : MonoBehaviour
{
    public int monsterId;

    [HideInInspector]
    public GameObject playerTag;
    [HideInInspector]
    public CharacterController characterController;
    [HideInInspector]
    public MonsterAnimator monsterAnimatorManager;

    private LayerMask mask_Player;
    private RaycastHit hit_thing;
    private bool isMove;
    /// <summary>
    /// monsterMoveX is the monster's lane x, compared with Controller.move_X; InitMonster takes it
    /// from the spawn position and OnHurt2 shifts it by 2.
    /// </summary>
    [HideInInspector]
    public float monsterMoveX;
    private float monsterSpeed;
    private int monsterHP;
    private int monsterAtt;

    private Controller controller;
    [HideInInspector]
    public bool isInit = false;
    [HideInInspector]
    public float gravity = 20.0f;
    public GameObject checkCollider;
    /// <summary>
    /// Attack range from the ATK_DISTANCE game rule; CheckIsMove widens it by 5, and CheckIsAttack
    /// uses it as the ray length.
    /// </summary>
    private float distance;
    /// <summary>
    /// Set by MoveSmallDis, OnHurt2 and OnTrigger, and cleared only by InitMonster; while it is
    /// true, OnTrigger ignores contacts and CheckIsAttack does not set LandAttacked.
    /// </summary>
    private bool isAtk;

    /// <summary>
    /// Needs an object tagged Player that carries a Controller; if none exists, playerTag is null
    /// and GetComponent throws.
    /// </summary>
    void Awake()
    {
        playerTag = GameObject.FindWithTag("Player");
        controller = playerTag.GetComponent<Controller>();
        monsterAnimatorManager = GetComponent<MonsterAnimator>();
        characterController = GetComponent<CharacterController>();
    }

    /// <summary>
    /// Must be called before the monster acts, because Update does nothing until isInit is set at
    /// the end. The current level number is used as the MonsterData key.
    /// </summary>
    public void InitMonster()
    {
        monsterId = SceneCreateScript.instance.nowLevel;
        isAtk = false;
        monsterSpeed = 2;
        MonsterData monsterData = (MonsterData)AllConfDataHandleScript.instance.GetDicitonaryData("MonsterData", monsterId);
        monsterAtt = monsterData.mAtk;
        monsterHP = monsterData.mHp;
        GameRule gameRule = (GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.ATK_DISTANCE);
        this.distance = gameRule.ruleValue;
        monsterMoveX = transform.position.x;
        isMove = true;
        monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.LandIdle;
        // Bit mask for the Player layer (for example, layer 8 gives 1 << 8 = 256), used by the
        // raycasts in CheckIsAttack.
        mask_Player = 1 << LayerMask.NameToLayer("Player");
        isInit = true;
        //debug
        if (monsterHP < 0)
        {
            monsterHP = 0;
        }
    }

    void Update()
    {

        if (isInit)
        {
            if (!AllPlayerDataHandleScript.instance.gamePause)
            {
                // Animations play at 1.6x speed while the game runs and at speed 0 while it is
                // paused.
                monsterAnimatorManager.monsterAnimator.speed = 1.6f;
                if (monsterHP > 0)
                {
                    Move();
                }
                else
                {
                    Dead();
                }
            }
            if (AllPlayerDataHandleScript.instance.gamePause)
            {
                monsterAnimatorManager.monsterAnimator.speed = 0;
            }
        }
    }

    /// <summary>
    /// True only when isMove is set, the z gap (monster minus player) lies strictly between
    /// -(distance+5) and distance+5, and the lanes differ by at most 2.5 in x. With distance 10, a
    /// monster at z 30 moves for a player at z 16 (gap 14) but not at z 15 (gap 15).
    /// </summary>
    private bool CheckIsMove()
    {
        if (isMove)
        {
            if (transform.position.z - playerTag.transform.position.z < distance + 5f)
            {
                if (transform.position.z - playerTag.transform.position.z > -distance - 5)
                {
                    if (monsterMoveX > controller.move_X)
                    {
                        if ((monsterMoveX - controller.move_X) <= 2.5f)
                        {
                            return true;
                        }
                    }
                    else
                    {

                        if ((controller.move_X - monsterMoveX) <= 2.5f)
                        {
                            return true;
                        }
                    }
                }
            }

        }
        return false;
    }
    public bool GetCharacterControllerIsGrounded()
    {
        return characterController.isGrounded;
    }

    /// <summary>
    /// Cancels any lunge, asks the battle view to update the score and switches to the death
    /// animation. Clearing isInit stops Update, so Update calls this only once; DeadSleep then
    /// moves the monster to clonePos after about 1 s.
    /// </summary>
    public void Dead()
    {
        StopCoroutine("MoveSmallDis");
        //debug
        if (monsterHP < 0)
        {
            monsterHP = 0;
        }
        PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().SingleUpdate(UpdateType.SCORE, false);
        monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.LandDead;
        isInit = false;
        StartCoroutine("DeadSleep");
    }
    private IEnumerator DeadSleep()
    {
        // Counts down one second of Time.deltaTime without checking gamePause, unlike
        // MoveSmallDis.
        float time = 1f;
        while (time > 0)
        {
            time -= 1f * Time.deltaTime;
            yield return null;
        }
        transform.position = SceneCreateScript.instance.clonePos;
    }
    /// <summary>
    /// Each frame aims 0.2 units further along -z (monsterSpeed 2 / 10) on the monster's lane and
    /// lerps 10*dt of the way there. At 60 fps that is a sixth of 0.2, about 0.033 units per frame
    /// or 2 units per second. The run animation does not replace an attack or hurt animation.
    /// </summary>
    private void Move()
    {
        if (CheckIsMove())
        {
            Vector3 moveDir = Vector3.zero;
            if (monsterAnimatorManager.monsterAnimatorState != MonsterAnimator.MonsterAnimatorState.stateLandAttack
                && monsterAnimatorManager.monsterAnimatorState != MonsterAnimator.MonsterAnimatorState.stateLandHurt)
            {
                monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.LandRun;
            }
            transform.LookAt(playerTag.transform);
            moveDir.x = monsterMoveX;
            moveDir.y = transform.position.y;
            moveDir.z = transform.position.z - monsterSpeed / 10f;
            transform.position = Vector3.Lerp(transform.position, moveDir, 10f * Time.deltaTime);
            CheckIsAttack();
        }

    }

    public void AtkJudge()
    {
        // Stopping by name first keeps only one MoveSmallDis running at a time.
        StopCoroutine("MoveSmallDis");
        StartCoroutine("MoveSmallDis");
    }
    /// <summary>
    /// isAtk is set first so CheckIsAttack and OnTrigger stop reacting during the lunge. The monster
    /// drifts toward the player's x for 0.5 s of unpaused time, then snaps back to its starting x.
    /// </summary>
    private IEnumerator MoveSmallDis()
    {
        isAtk = true;

        float time = 0.5f;
        float startX = transform.position.x;
        Vector3 moveDir = transform.position;

        while (time > 0)
        {
            if (!AllPlayerDataHandleScript.instance.gamePause)
            {
                // Each unpaused frame closes 1.3*dt of the remaining x gap to the player, about 2%
                // per frame at 60 fps; paused frames neither move the monster nor use up time.
                moveDir.x = Mathf.Lerp(moveDir.x, playerTag.transform.position.x, 1.3f * Time.deltaTime);
                moveDir.y = transform.position.y;
                moveDir.z = transform.position.z;
                transform.position = moveDir;
                time -= 1f * Time.deltaTime;
            }
            yield return null;
        }

        // If the player holds the umbrella state when the lunge finishes, the monster dies;
        // otherwise AttackSuccess decides whether the player takes damage.
        if (controller.temporaryStateList.ContainsKey(Controller.TempState.umbrella))
        {
            //雨伞时触发抵挡状态
            Dead();
        }
        else
        {
            StartCoroutine("AttackSuccess");
        }
        transform.position = new Vector3(startX, transform.position.y, transform.position.z);
    }


    /// <summary>
    /// Two rays along -z from checkCollider call controller.Attack only when the player is hit
    /// within distance but not within 4, that is, between 4 and distance ahead. The second part,
    /// skipped while the player is at a wall, looks for the Player among colliders within radius 3
    /// of the child CheckBox; the first Player found decides, and the loop stops.
    /// </summary>
    private void CheckIsAttack()
    {
        if (Physics.Raycast(checkCollider.transform.position, new Vector3(0, 0, -1), out hit_thing, distance, mask_Player))
        {
            if (!Physics.Raycast(checkCollider.transform.position, new Vector3(0, 0, -1), out hit_thing, 4, mask_Player))
            {
                controller.Attack(this.gameObject);
            }
        }
        // FindChild returns null when no child is named CheckBox, and .gameObject then throws.
        Transform checkBox = transform.FindChild("CheckBox").gameObject.transform;
        if (!controller.isLeftWall && !controller.isRightWall)
        {
            Collider[] colliders = Physics.OverlapSphere(checkBox.position, 3);

            int i = 0;
            if (colliders.Length > 0)
            {
                while (i < colliders.Length)
                {
                    if (colliders[i].tag == "Player")
                    {
                        // In a different lane, LandAttacked is set whenever the monster is not
                        // lunging; in the same lane, only when the player is more than 0.5 above
                        // the monster.
                        if (monsterMoveX != controller.move_X && !isAtk)
                        {
                            monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.LandAttacked;
                        }
                        if (monsterMoveX == controller.move_X)
                        {
                            if (colliders[i].transform.position.y > this.transform.position.y + 0.5f && !isAtk)
                            {
                                monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.LandAttacked;
                            }
                        }
                        break;
                    }
                    i++;
                }
            }
        }

    }


    /// <summary>
    /// Restarting OnHurt by name resets the 0.5 s knockback instead of stacking two. HP is clamped
    /// at 0, and Update then calls Dead.
    /// </summary>
    public void Hurt()
    {
        StopCoroutine("OnHurt");
        monsterHP -= controller.playerAtt;
        monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.LandHurt;
        //debug
        if (monsterHP < 0)
        {
            monsterHP = 0;
        }
        StartCoroutine("OnHurt");
    }
    /// <summary>
    /// Lerps 10*dt of the way toward a z 5 units ahead, fixed at start, for 0.5 s, without checking
    /// gamePause.
    /// </summary>
    private IEnumerator OnHurt()
    {
        float time = 0.5f;
        float moveDirZ = transform.position.z + 5f;

        while (time > 0)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, moveDirZ), 10f * Time.deltaTime);
            time -= 1f * Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// The x target is re-read each frame, so x drifts by about 10*dt per frame, roughly 3 units
    /// over the 0.3 s at 60 fps. After that, monsterMoveX moves 2 so lane checks use the new value,
    /// isAtk makes OnTrigger ignore further contacts, and after 2 s the monster goes to clonePos.
    /// </summary>
    private IEnumerator OnHurt2()
    {
        float time = 0.3f;
        float moveDirZ = transform.position.z + 5f;

        while (time > 0)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x + 1f, transform.position.y, moveDirZ), 10f * Time.deltaTime);
            time -= 1f * Time.deltaTime;
            yield return null;
        }
        monsterMoveX += 2;
        isAtk = true;
        yield return new WaitForSeconds(2);
        transform.position = SceneCreateScript.instance.clonePos;
    }

    /// <summary>
    /// Deducts monsterAtt from playerLife, truncated to int, only when IsPlayerHurt agrees; for
    /// example, life 5 and attack 2 leave 3. After 1 s the monster goes to clonePos whether or not
    /// damage was dealt.
    /// </summary>
    private IEnumerator AttackSuccess()
    {
        if (IsPlayerHurt())
        {
            int hp = (int)AllPlayerDataHandleScript.instance.playerLife - monsterAtt;
            AllPlayerDataHandleScript.instance.Set_playerLife(hp);
            PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_LIFE);
        }
        yield return new WaitForSeconds(1);
        transform.position = SceneCreateScript.instance.clonePos;
    }
    /// <summary>
    /// A player in another lane who is grounded and more than 2 above the monster counts as missed.
    /// Otherwise the hit lands when the two are less than 3 apart: 2.5 counts, 3 does not.
    /// </summary>
    private bool IsPlayerHurt()
    {
        if (controller.move_X != monsterMoveX)
        {
            if (playerTag.transform.position.y > transform.position.y + 2.0f && controller.GetCharacterControllerIsGrounded())
            {

                return false;
            }
        }
        float dis = Vector3.Distance(playerTag.transform.position, transform.position);
        if (dis < 3F)
        {

            return true;

        }

        return false;
    }

    /// <summary>
    /// Ignored once HP is 0 or isAtk is set. Under the umbrella state, the monster is knocked back
    /// and its HP set to 0, so the next Update calls Dead; otherwise OnHurt2 always starts.
    /// </summary>
    public void OnTrigger(int direction)
    {
        if (monsterHP > 0 && !isAtk)
        {
            if (controller.temporaryStateList.ContainsKey(Controller.TempState.umbrella))
            {
                StartCoroutine("OnHurt");
                StopCoroutine("MoveSmallDis");
                monsterHP = 0;
            }
            else
            {
                StartCoroutine("OnHurt2");
                StopCoroutine("MoveSmallDis");
                //判断打中不
                if (controller.animatorManager.animatorState == AnimatorManager.AnimatorState.stateRoll ||
                        controller.animatorManager.animatorState == AnimatorManager.AnimatorState.stateRollSecond ||
                        controller.animatorManager.animatorState == AnimatorManager.AnimatorState.stateRollEnd)
                {
                    // A rolling player with energy spends 1 energy and damages the monster; this
                    // branch returns without setting isAtk, though OnHurt2 sets it after 0.3 s.
                    if (controller.energy > 0)
                    {
                        controller.energy--;
                        PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_ENERGY);
                        monsterHP -= controller.playerAtt;
                        monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.LandHurt;
                        return;
                    }
                }
                // Any other contact cancels the lunge and takes exactly 1 life from the player.
                isAtk = true;
                StopCoroutine("MoveSmallDis");
                int hp = (int)AllPlayerDataHandleScript.instance.playerLife - 1;
                PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_LIFE);
                AllPlayerDataHandleScript.instance.Set_playerLife(hp);
            }
        }
    }
}
