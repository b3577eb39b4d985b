/*
 * Handles the player's collision and ground probing for a lane-based runner. Each frame, Update
 * checks the debug keys, spawns the next scene piece once the player passes a z threshold, and
 * casts rays forward, down and sideways. Those rays kill the player, make them stagger or count
 * fall frames, and move_X is snapped to an even lane whenever the player is grounded.
 * OnTriggerEnter handles pickups, Fx hits and monster contact. The public probe methods share the
 * hit_ground and hit_thing fields with Update, and the masks they use are only set in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckCollider : MonoBehaviour
{
    /// <summary>
    /// Origin of the sideways wall rays in CheckWall.
    /// </summary>
    public GameObject checkForwardRay_GameObject;
    /// <summary>
    /// Origin of every ground, forward and side ray in this class except the wall rays.
    /// </summary>
    public GameObject checkRay_GameObject;

    /// <summary>
    /// Shared results that every raycast overwrites, so each one is read only straight after its
    /// own cast.
    /// </summary>
    private RaycastHit hit_ground, hit_thing;
    /// <summary>
    /// Single-bit layer masks built in Start and combined with | where a ray must hit several
    /// layers.
    /// </summary>
    LayerMask mask_obstacle, mask_ground, mask_wall, mask_monster;

    /// <summary>
    /// Counts consecutive airborne JumpDown frames with no ground within 30 units below; passing
    /// 100 kills the player.
    /// </summary>
    int checkNum = 0;
    /// <summary>
    /// Scene-spawn threshold on z; Update raises it by one step after each spawn, and
    /// CheckRebirthPosition lowers it by one step.
    /// </summary>
    int checkCreateScene = 0;
    /// <summary>
    /// Step size read from config on first need; 0 means it has not been loaded yet.
    /// </summary>
    int checkCreateSceneValue = 0;
    Controller controller;

    /// <summary>
    /// Screen position of the latest left mouse press; nothing in this class reads it.
    /// </summary>
    public Vector2 DurgV2 = Vector2.zero;
    void Start()
    {
        this.controller = this.GetComponent<Controller>();   
        Reset();
        mask_obstacle = 1 << LayerMask.NameToLayer("Item");
        mask_ground = 1 << LayerMask.NameToLayer("Ground");
        mask_monster = 1 << LayerMask.NameToLayer("Monster");
        mask_wall = 1 << LayerMask.NameToLayer("Wall");
    }
    public void Reset()
    {
        checkNum = 0;
        checkCreateScene = 0;
    }

    /// <summary>
    /// True when the ground layer lies within 2.3 units below checkRay_GameObject; also refills
    /// hit_ground.
    /// </summary>
    public bool isSlope()
    {
        if(Physics.Raycast(checkRay_GameObject.transform.position, Vector3.down, out hit_ground, 2.3f, mask_ground) == true)
        {
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// The tag checks are separate ifs, but a collider has one tag, so at most one branch runs per
    /// contact.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {     

        if (col.tag == "Item")
        {
            // An item that is still being absorbed has the flag cleared and every coroutine on it
            // stopped before it is collected.
            if (col.GetComponent<Item>().useAbsorb)
            {
                col.GetComponent<Item>().useAbsorb = false;
                col.GetComponent<Item>().StopAllCoroutines();
            }
            col.GetComponent<Item>().ItemGet();
            MusicManagera.TZ_MusicManager.Play("se_pickItem", false);
        }

        if (col.tag == "Fx")
        {
            // Fx costs one life and refreshes the life display unless the umbrella temporary state
            // is active.
            if (!controller.temporaryStateList.ContainsKey(Controller.TempState.umbrella))
            {
                AllPlayerDataHandleScript.instance.Set_playerLife((int)AllPlayerDataHandleScript.instance.playerLife - 1);
                PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_LIFE, null);
            }
        }

        if (col.tag == "Monster")
        {
            // Monster x is compared with the player's lane: equal gives 1, monster greater gives
            // 2, monster smaller gives 3. For example, monsterMoveX 4 against move_X 2 calls
            // OnTrigger(2).
            MonsterControl mon = col.GetComponent<MonsterControl>();
            if (mon.monsterMoveX == controller.move_X)
            {
                mon.OnTrigger(1);
            }
            if (mon.monsterMoveX > controller.move_X)
            {
                mon.OnTrigger(2);
            }
            if (mon.monsterMoveX < controller.move_X)
            {
                mon.OnTrigger(3);
            }
            

            
        }
    }

    /// <summary>
    /// With ground within 4 units below, the player respawns in the current lane, moved 0.65 away
    /// from a touching wall (a left wall gives +0.65 and is checked first). Otherwise a widening
    /// sphere search runs.
    /// </summary>
    public Vector3 CheckRebirthPosition()
    {
        if (Physics.Raycast(checkRay_GameObject.transform.position, Vector3.down, out hit_ground, 4f, mask_ground) == true)
        {
            if (!controller.isLeftWall && !controller.isRightWall)
            {
                return new Vector3(controller.move_X, transform.position.y, transform.position.z);
            }
            else
            {
                if (controller.isLeftWall)
                {
                    return new Vector3(controller.move_X + 0.65f, transform.position.y, transform.position.z);
                }
                if (controller.isRightWall)
                {
                    return new Vector3(controller.move_X - 0.65f, transform.position.y, transform.position.z);
                }
            }
        }

        // The radius grows by 1 each pass: 0.5, 1.5, … 1999.5. At 2000.5 the loop returns the
        // world origin, so the worst case is about 2000 overlap queries in one call.
        float radius = 0.5f;



        while (true)
        {
            Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
            for (int i = 0; i < colliders.Length; i++)
            {

                // A GroundNoM piece only counts if it lies ahead in z; the player respawns 5 units
                // before its origin.
                if (colliders[i].tag == "GroundNoM")
                {
                    if (colliders[i].transform.position.z > transform.position.z)
                    {
                        return new Vector3(colliders[i].transform.position.x, colliders[i].transform.position.y, colliders[i].transform.position.z - 5);
                    }
                }

                if (colliders[i].tag == "Poutal")
                {
                    // A Poutal respawns the player 11 up and 50 back. It also lowers the spawn
                    // threshold by one step, so Update's z check fires again sooner.
                    checkCreateSceneValue = (int)((GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.CHECK_CREATE_SCENE)).ruleValue;
                    checkCreateScene -= checkCreateSceneValue;
                    return new Vector3(colliders[i].transform.position.x, colliders[i].transform.position.y + 11, colliders[i].transform.position.z - 50);
                }
            }


            colliders = null;
            radius++;
            if (radius > 2000)
            {
                return new Vector3(0, 0, 0);
            }
        }
    }



    /// <summary>
    /// Gathers "FlyMonster" colliders when isfly is true and "Monster" colliders otherwise, within
    /// the FIRE_TOUCH rule radius. It returns an empty list when none are found.
    /// </summary>
    public List<GameObject> CheckMonster(bool isfly)
    {
        
        List<GameObject> monsters = new List<GameObject>();
        GameRule gameRule = (GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.FIRE_TOUCH);
        Collider[] colliders = Physics.OverlapSphere(transform.position, gameRule.ruleValue);
        int num = 0;
        if (colliders.Length > 0)
        {
            while (num < colliders.Length)
            {
                if (!isfly)
                {
                    if (colliders[num].tag == "Monster")
                    {
                        monsters.Add(colliders[num].gameObject);
                    }
                }
                else if (colliders[num].tag == "FlyMonster")
                {
                    monsters.Add(colliders[num].gameObject);
                }

                num++;
                
            }
            

        }

        return monsters;
    }
    /// <summary>
    /// Returns the y of the hit ground object's transform, not the hit point, when ground is within
    /// 20 units below; otherwise it returns -1.
    /// </summary>
    public float GetGroundHigh()
    {
        float high = -1f;
        if (Physics.Raycast(checkRay_GameObject.transform.position, Vector3.down, out hit_ground, 20, mask_ground) == true)
        {
            high = hit_ground.transform.position.y;
        }
        return high;
    }

    

    /// <summary>
    /// Casts 2.5 units along -x when isLeft is true and +x otherwise, against the wall layer only;
    /// it overwrites hit_thing.
    /// </summary>
    public bool CheckWall(bool isLeft)
    {
        bool result = false;
        if (Physics.Raycast(checkForwardRay_GameObject.transform.position, isLeft ? new Vector3(-1, 0, 0) : new Vector3(1, 0, 0), out hit_thing, 2.5f, mask_wall) == true)
        {
            result = true;
        }
        return result;
    }



    /// <summary>
    /// Update runs in this order: debug input, scene spawning, then the collision probes, which are
    /// only run while the player is alive, unpaused and canRayCheck is set. Portal and lane
    /// snapping follow and run every frame.
    /// </summary>
    void Update()
    {

        

        if (Input.GetMouseButtonDown(0))
        {
            DurgV2 = new Vector2 (Input.mousePosition.x,Input.mousePosition.y);
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            // R toggles speed between 10 and 50; any other value, such as 20, goes to 10.
            if (AllPlayerDataHandleScript.instance.speed == 10)
            {
                AllPlayerDataHandleScript.instance.Set_speed(50);
            }
            else
            {
                AllPlayerDataHandleScript.instance.Set_speed(10);
            }
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Q forces a rebirth through the shared Controller instance and hides the Relive view.
            Controller.instance.Rebirth();
            PCVeiwManager.instance.HiddenVeiw("Relive");
        }

        // Example with a step of 100 and a threshold of 0: at z 0.5, (int) gives 0, which is not
        // greater, so nothing happens. At z 1.2 the value 1 > 0, so the threshold becomes 100 and
        // a piece is placed, and the next spawn waits until z reaches 101.
        if ((int)Controller.instance.transform.position.z > this.checkCreateScene)
        {
            if (this.checkCreateSceneValue == 0)
            {
                this.checkCreateSceneValue = (int)((GameRule)AllConfDataHandleScript.instance.GetDicitonaryData("GameRule", GameRuleType.CHECK_CREATE_SCENE)).ruleValue;
            }
            // The threshold only advances when posS matches the scene's gameProgress; otherwise
            // the check repeats next frame.
            if (this.controller.posS == SceneCreateScript.instance.gameProgress)
            {

                this.checkCreateScene += this.checkCreateSceneValue;

                SceneCreateScript.instance.StartSetScenePosition();
            }
        }


        if (AllPlayerDataHandleScript.instance.playerLife > 0 && !AllPlayerDataHandleScript.instance.gamePause&&controller.canRayCheck)
        {
            // The ray reaches 0.8, but only hits closer than 0.4 matter. A non-Item hit on the
            // ground or wall layers kills the player, while an Item only kills if it is an
            // obstacle; the umbrella prevents both.
            if ((Physics.Raycast(checkRay_GameObject.transform.position, Vector3.forward, out hit_thing, 0.8f, mask_obstacle | mask_ground | mask_wall) == true))
            {

                if (hit_thing.distance < 0.4f)
                {

                    if (hit_thing.collider.tag != "Item")
                    {
                        if (!controller.temporaryStateList.ContainsKey(Controller.TempState.umbrella))
                        {
                            MusicManagera.TZ_MusicManager.Play("se_collision", false);
                            AllPlayerDataHandleScript.instance.Set_playerLife(0);
                        }
                        
                    }
                    else
                    {
                        if (hit_thing.collider.GetComponent<Item>().typeItem == Item.TypeItem.obstacle)
                        {
                            if (!controller.temporaryStateList.ContainsKey(Controller.TempState.umbrella))
                            {
                                AllPlayerDataHandleScript.instance.Set_playerLife(0);
                                MusicManagera.TZ_MusicManager.Play("se_collision", false);
                            }
                        }
                    }
                }
            }
            // Any ground within 30 units below resets the fall counter.
            if (Physics.Raycast(checkRay_GameObject.transform.position, Vector3.down, out hit_ground, 30f, mask_ground) == true)
            {
                checkNum = 0;
            }

            // Dropping below y 0 turns operation back on.
            if (transform.position.y < 0)
            {
                AllPlayerDataHandleScript.instance.Set_canOperation(true);
            }
            if (!controller.characterController.isGrounded && Physics.Raycast(checkRay_GameObject.transform.position, Vector3.down, out hit_ground, 30f, mask_ground) == false)
            {

                // Frames are only counted while operation is allowed and the jump-down animation
                // is playing; anything else resets the count. About 101 such frames in a row set
                // life to 0.
                if (AllPlayerDataHandleScript.instance.canOperation && controller.animatorManager.animationHandle == controller.animatorManager.JumpDown)
                {
                    checkNum++;

                    if (checkNum > 100)
                    {
                        checkNum = 0;
                        AllPlayerDataHandleScript.instance.Set_playerLife(0);
                    }

                }
                else
                {
                    checkNum = 0;
                }
            }
            
            // This check is skipped while already in the left-stagger state. On a left hit closer
            // than 0.4 with no wall flag set, ground pushes the player one lane right (+2) without
            // damage. An obstacle item does the same and costs a life unless the umbrella is
            // active.
            if (controller.animatorManager.animatorState != AnimatorManager.AnimatorState.stateLeftStagger)
            {
                if (Physics.Raycast(checkRay_GameObject.transform.position, Vector3.left, out hit_thing, 0.8f, mask_obstacle | mask_ground) == true)
                {

                    if (hit_thing.distance < 0.4f)
                    {
                        if (!controller.isLeftWall && !controller.isRightWall)
                        {
                            if (hit_thing.collider.tag == "Ground" || hit_thing.collider.tag == "GroundNoM")
                            {
                                controller.animatorManager.animationHandle = controller.animatorManager.LeftStagger;
                                controller.move_X += 2;
                                MusicManagera.TZ_MusicManager.Play("se_collision", false);
                            }
                            else
                            {
                                if (hit_thing.collider.tag == "Item" && hit_thing.collider.GetComponent<Item>().typeItem == Item.TypeItem.obstacle)
                                {
                                    MusicManagera.TZ_MusicManager.Play("se_collision", false);
                                    controller.animatorManager.animationHandle = controller.animatorManager.LeftStagger;
                                    controller.move_X += 2;

                                    if (!controller.temporaryStateList.ContainsKey(Controller.TempState.umbrella))
                                    {
                                        AllPlayerDataHandleScript.instance.Set_playerLife((int)AllPlayerDataHandleScript.instance.playerLife - 1);
                                        PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_LIFE, null);
                                    }

                                }
                            }
                        }
                    }
                }
            }
            // Mirror of the left check: a right hit pushes the player one lane left (-2), and
            // damage follows the same rules.
            if (controller.animatorManager.animatorState != AnimatorManager.AnimatorState.stateRightStagger)
            {
                if (Physics.Raycast(checkRay_GameObject.transform.position, Vector3.right, out hit_thing, 0.8f, mask_obstacle | mask_ground) == true)
                {
                    if (hit_thing.distance < 0.4f)
                    {
                        if (!controller.isLeftWall && !controller.isRightWall)
                        {
                            if (hit_thing.collider.tag == "Ground" || hit_thing.collider.tag == "GroundNoM")
                            {
                                MusicManagera.TZ_MusicManager.Play("se_collision", false);

                                controller.animatorManager.animationHandle = controller.animatorManager.RightStagger;
                                controller.move_X -= 2;
                            }
                            else
                            {
                                if (hit_thing.collider.tag == "Item" && hit_thing.collider.GetComponent<Item>().typeItem == Item.TypeItem.obstacle)
                                {
                                    MusicManagera.TZ_MusicManager.Play("se_collision", false);

                                    controller.animatorManager.animationHandle = controller.animatorManager.RightStagger;
                                    controller.move_X -= 2;

                                    if (!controller.temporaryStateList.ContainsKey(Controller.TempState.umbrella))
                                    {
                                        AllPlayerDataHandleScript.instance.Set_playerLife((int)AllPlayerDataHandleScript.instance.playerLife - 1);
                                        PCVeiwManager.instance.viewList["BattleField"].GetComponent<BattleTopCenterView>().LifeSingleUpdate(UpdateType.BATTLE_LIFE, null);
                                    }

                                }
                            }
                        }
                    }
                }
            }
            
        }

        if (AllPlayerDataHandleScript.instance.onPortal)
        {
            // While on a portal, the tunnel child of the portal clone is reset to its local origin
            // every frame.
            transform.parent.FindChild("ScenePartObj/portal(Clone)/tunnel").transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        // Lanes are even integers. When grounded, a fractional or odd move_X is truncated and then
        // lowered by 1 if odd: 3.4 becomes 3 and then 2, 5 becomes 4, and -3 becomes -4. The ±2
        // stagger steps keep this parity.
        if ((int)controller.move_X != controller.move_X || (int)controller.move_X % 2 != 0)
        {
            if (controller.characterController.isGrounded)
            {
                controller.move_X =(int) controller.move_X;
                if ((int)controller.move_X % 2 != 0)
                {
                    controller.move_X = controller.move_X - 1;
                }
            }
        }

       


    }
}
