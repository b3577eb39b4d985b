/*
 * Moves one bullet either straight ahead through its Rigidbody or by easing toward a target, and
 * parks it at (-100, -100, -100) after a hit or once it is out of range. isStop is false while a
 * move is under way and true once the bullet is idle. InitBut must run before BulletMove, since it
 * fetches the Rigidbody that the moves use.
 */
using UnityEngine;
using System.Collections;

public class BulletControl : MonoBehaviour
{
	
	float bulletSpeed;
	Rigidbody ri;
	MonsterControl monsterControl;
	[HideInInspector]
	public bool isAlchemy;
	public bool isStop;
	
	//初始化子弹
	public void InitBut ()
	{
		isStop = true;
		bulletSpeed = 30f;
		ri = gameObject.GetComponent<Rigidbody> ();
	}
	//子弹移动
	public void BulletMove ()
	{
		ri.velocity = Vector3.forward * bulletSpeed;
		isStop = false;
		// Stopping by name first leaves a single range-check coroutine per bullet.
		StopCoroutine ("CancelAttackEffect");
		StartCoroutine ("CancelAttackEffect");
	}
	
	//飞天录子弹移动
	public void FlyBulletMove (GameObject target)
	{
		isStop = false;
		StartCoroutine (MoveFly (target));
	}
	//子弹移动
	IEnumerator MoveFly (GameObject target)
	{
		Vector3 moveDir = transform.position;
		while (transform.position.z < target.transform.position.z - 1) {
			// Each frame covers 12 * deltaTime of the remaining gap: at 60 fps that is 0.2, a
			// fifth. The loop ends within 1 unit of the target's z.
			moveDir.x = Mathf.Lerp (moveDir.x, target.transform.position.x, 12 * Time.deltaTime);
			moveDir.y = Mathf.Lerp (moveDir.y, target.transform.position.y, 12 * Time.deltaTime);
			moveDir.z = Mathf.Lerp (moveDir.z, target.transform.position.z, 12 * Time.deltaTime);
			transform.position = moveDir;
			yield return null;
		}
		if (isAlchemy) {
		} else {
			target.GetComponent<FlyMonsterControl> ().Dead ();
			transform.position = new Vector3 (-100, -100, -100);
			ri.velocity = Vector3.zero;
		}
		isStop = true;
	}
	
	//子弹碰撞射中怪物处理
	void OnTriggerEnter (Collider col)
	{
		if (col.tag == "Monster" && !isAlchemy) {
			monsterControl = col.gameObject.GetComponent<MonsterControl> ();
			transform.position = new Vector3 (-100, -100, -100);
			ri.velocity = Vector3.zero;
			monsterControl.Hurt ();
		} else if (col.tag == "Monster" && isAlchemy) {
		}
		// isStop is set on any trigger contact, not only on monsters.
		isStop = true;
	}
	
	
	IEnumerator CancelAttackEffect ()
	{
		while (true) {
			// The bullet is parked once it is more than 30 units ahead of the Player-tagged object
			// in z.
			if (transform.position.z - GameObject.FindGameObjectWithTag ("Player").transform.position.z > 30) {
				transform.position = new Vector3 (-100, -100, -100);
				isAlchemy = false;
				ri.velocity = Vector3.zero;
				isStop = true;
				StopCoroutine ("CancelAttackEffect");
			}
			yield return null;
		}
	}
}
