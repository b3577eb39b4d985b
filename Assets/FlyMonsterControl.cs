/*
 * Drives a flying monster that holds a fixed x lane, creeps toward lower z while the player is
 * near in z, and lunges at the player through a coroutine. Nothing happens until InitMonster runs:
 * it reads attack and HP from config keyed by the current level, reads the range from a game rule,
 * and sets isInit. On each unpaused frame Update either moves the monster and checks for an
 * attack, or calls Dead once HP is zero or below. MonsterAnimator's FlyAttacked calls AtkJudge,
 * which starts MoveSmallDis; that coroutine settles the hit and then parks the monster at the
 * clone position.
 */
using UnityEngine;
using System.Collections;

public class FlyMonsterControl : MonoBehaviour
{

    // monster 种类
    public int monsterId;

    // 人物
    [HideInInspector]
    public GameObject playerTag;
    // 用于移动的 characterController 组件
    [HideInInspector]
    public CharacterController characterController;
    // Monster 动画管理器
    [HideInInspector]
    public MonsterAnimator monsterAnimatorManager;

    // 图层检测
    LayerMask mask_Player;

    // 是否进入攻击范围
    bool isMove;

    // 怪兽行进轨迹(这个定一个x　轴线　让怪兽 往　垂直方向运动)
    float monsterMoveX;
    // 移动速度
    float monsterSpeed;
    // HP
    int monsterHP;
    // 攻击力
    int monsterAtt;

    //controller
    Controller controller;

    // 外界判断，怪兽是否应该开始活动
    [HideInInspector]
    public bool isInit;

    // 怪兽 与 人 的 运动距离指标
    float distance;

    void Awake()
    {
        // 垂直方向的怪兽也有　自己的Animation
        monsterAnimatorManager = GetComponent<MonsterAnimator>();
        // Awake caches the player and its Controller. If no object is tagged "Player", playerTag
        // is null and the next line throws.
        playerTag = GameObject.FindWithTag("Player");
        controller = playerTag.GetComponent<Controller>();
        characterController = GetComponent<CharacterController>();
    }

    // 怪兽　初始化
    public void InitMonster()
    {
        monsterId = SceneCreateScript.instance.nowLevel;
        // Mask with only the "Player" layer's bit set; for layer 8 this is 1 << 8 = 256.
        mask_Player = 1 << LayerMask.NameToLayer("Player");

        // 计算怪兽属性. 
        MonsterData mData;
        mData = (MonsterData)AllConfDataHandleScript.instance.GetDicitonaryData("MonsterData", monsterId);
        monsterAtt = mData.mAtk;
        monsterHP = mData.mHp;
        GameRule gr;
        gr = (GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.ATK_DISTANCE);
        monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.FlyIdle; // 不确定， 应该是Idle
        distance = gr.ruleValue;

        // The x captured here is the lane the monster keeps. Move writes it back every frame, and
        // CheckIsAttack and OnTriggerEnter compare it with controller.move_X.
        monsterMoveX = transform.position.x;    // 开始怪兽的x 坐标
        monsterSpeed = 1f;                      // 移动速度
        isMove = true;
        isInit = true;
    }

    void Update()
    {
        // Update does nothing until InitMonster sets isInit, and Dead clears it, so a killed
        // monster stays inert until it is initialised again.
        if (isInit)
        {
            if (!AllPlayerDataHandleScript.instance.gamePause)
            {
                // Speed is set back to 1.6 on every unpaused frame, which undoes the 0 set below
                // while the game is paused.
                monsterAnimatorManager.monsterAnimator.speed = 1.6f; // 不知道是不是动画变化的速度 
                if (monsterHP > 0)
                {
                    Move();  // 攻击 or 死去;
                }
                else Dead();
            }
            if (AllPlayerDataHandleScript.instance.gamePause)
            { // 游戏暂停的话

                monsterAnimatorManager.monsterAnimator.speed = 0f; // 动画暂停
            }
        }
    }

    /// <summary>
    /// Returns true only while isMove is set and the z gap (monster minus player) lies strictly
    /// between -(distance+5) and distance+5. With distance 20, any gap from -24.9 to 24.9 passes.
    /// </summary>
    bool CheckIsMove()
    {
        // 如果怪兽 已经死亡, 不执行操作 , 初始化自毁
        if (isMove)
        {
            // 如果 怪兽和我的运动距离在 distance 这么长, 所有内部代码执行（为了执行垂直方向上的攻击） 这是 垂直的
            if (transform.position.z - playerTag.transform.position.z < distance + 5f && transform.position.z - playerTag.transform.position.z > -distance - 5f)
            {
                return true;
            }
        }
        return false;
    }

    public void Dead()
    {  // 怪兽 死亡
        // Stops a lunge in progress so it cannot keep moving the monster after it has been parked.
        StopCoroutine("MoveSmallDis");
        transform.position = SceneCreateScript.instance.clonePos;//怪兽移走
        isInit = false;   // 指示什么？ 
        PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().SingleUpdate(UpdateType.SCORE, true);

        monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.FlyIdle; // 不确定， 应该是死亡动画
    }

    /// <summary>
    /// The target is the lane x, the current y, and z lowered by speed/10 = 0.1. Vector3.Lerp
    /// clamps its factor, so at 60 fps (factor about 0.167) the monster moves about 0.017 in z per
    /// frame.
    /// </summary>
    void Move()
    {// 移动 让怪兽朝着 垂直方向运动
        Vector3 monsterStartPos = Vector3.zero;
        if (CheckIsMove())
        {   //CheckIsMove是否在垂直方向上 距离小于 distance
            transform.LookAt(playerTag.transform); // 让怪兽看向主角
            //怪兽移动 Vector3 给怪兽一个行走的方向
            monsterStartPos.x = monsterMoveX; // 移动方向
            monsterStartPos.y = transform.position.y;
            monsterStartPos.z = transform.position.z - monsterSpeed / 10f; // 移动方向
            transform.position = Vector3.Lerp(transform.position, monsterStartPos, 10 * Time.deltaTime);
            CheckIsAttack();
        }
    }
    // 近身攻击
    public void AtkJudge()
    {
        // Stopping first means a repeated call restarts the lunge with a fresh 0.6 s timer, so two
        // lunges never run together.
        StopCoroutine("MoveSmallDis");
        StartCoroutine("MoveSmallDis");
    }
    //怪兽的攻击方式 移到trigger where user
    IEnumerator MoveSmallDis()
    {// 计时器
        // The timer only counts down on unpaused frames, so a pause lengthens the lunge without
        // moving the monster.
        float time = 0.6f;
        // 到怪兽 控制器的坐标上
        Vector3 moveDir = transform.position;

        while (time > 0)
        {
            if (!AllPlayerDataHandleScript.instance.gamePause)
            {
                // Each axis eases toward the player at its own rate. The z target is the player's
                // z plus 2.
                moveDir.x = Mathf.Lerp(moveDir.x, playerTag.transform.position.x, 1.3f * Time.deltaTime);
                moveDir.y = Mathf.Lerp(moveDir.y, playerTag.transform.position.y, 2f * Time.deltaTime);
                moveDir.z = Mathf.Lerp(moveDir.z, playerTag.transform.position.z + 2, 3f * Time.deltaTime);
                transform.position = moveDir; // 最终怪兽的位置是主角的位置 换句话说我是打中了

                time -= 1 * Time.deltaTime; // 移动
            }
            yield return null;
        }

        // 近身攻击结束条件
        if (controller.temporaryStateList.ContainsKey(Controller.TempState.umbrella))
        {
            Dead(); //如果主角处于伞的状态 怪兽死亡
        }
        else if (!controller.isLeftWall && !controller.isRightWall) //如果玩家处于两面墙中间 攻击玩家
        {
            AttackSuccess();
        }
        transform.position = SceneCreateScript.instance.clonePos;//怪兽移走
    }
    void CheckIsAttack()
    {// 怪兽检查 是否攻击了玩家

        // Calls controller.Attack when the distance is between 4 and distance, the heights are
        // within 2, and the lanes are exactly equal as floats.
        float dis = Vector3.Distance(playerTag.transform.position, transform.position);
        if (dis < distance && dis > 4f)
        {
            // 如果怪兽 与人 距离大于 4
            // y 坐标 要相差 不到两个坐标距离
            if (playerTag.transform.position.y > transform.position.y - 2f && playerTag.transform.position.y < transform.position.y + 2f && monsterMoveX == controller.move_X)
            {
                controller.Attack(gameObject);
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        { // 怪兽 遇上人
            // The attack animation starts only when the monster is at or less than 4.2 above the
            // player, within 3 lanes, and still ahead in z. FlyAttacked then calls AtkJudge.
            if (transform.position.y - col.transform.position.y < 4.2f)
            {
                if (transform.position.y >= col.transform.position.y && monsterMoveX - controller.move_X < 3 && monsterMoveX - controller.move_X > -3)
                {
                    if (transform.position.z > playerTag.transform.position.z)
                    {
                        monsterAnimatorManager.monsterAnimationHandle = monsterAnimatorManager.FlyAttacked;
                    }
                }
            }
        }


    }

    // 对怪兽的攻击行为
    public void Hurt()
    {
        // HP can go negative. Update calls Dead on the next unpaused frame once HP is at most 0.
        monsterHP -= controller.playerAtt;
        transform.FindChild("monsterLife/blood").GetComponent<TextMesh>().text = " " + monsterHP;
    }

    void AttackSuccess()
    { // 针对玩家的攻击
        if (IsPlayerHurt())
        {//IsPlayerHurt() 是否在3 距离内
            // playerLife is truncated to int, then lowered by monsterAtt (for example 100 - 15 =
            // 85), with no lower bound applied here.
            int life = (int)AllPlayerDataHandleScript.instance.playerLife - monsterAtt;
            AllPlayerDataHandleScript.instance.Set_playerLife(life);
            PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_LIFE);
        }
    }
    // 这个方法是 在怪兽出去后 调用的
    bool IsPlayerHurt()
    {// 判断怪兽到人的距离是否小于 3
        // This distance is measured after the lunge has ended, and a hit needs it to be strictly
        // under 3.
        float dis = Vector3.Distance(playerTag.transform.position, transform.position);
        if (dis < 3)
        {
            return true;
        }
        return false;
    }
}
