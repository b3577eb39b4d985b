using System.Collections.Generic;
using System.Linq;
using MojingSample.CrossPlatformInput;
using MusicManagera;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Game = Example.Game;
using State = AnimatorManager.AnimatorState;

/// <summary>Wall runs, road streaming, pickups, hazards and monsters along road 2 (the first road) and the portal to road 3, through the example's scenes.</summary>
public class GameplayTests
{
	static Controller P { get { return Controller.instance; } }
	static AllPlayerDataHandleScript D { get { return AllPlayerDataHandleScript.instance; } }
	static SceneCreateScript S { get { return SceneCreateScript.instance; } }
	static Transform Hud { get { return PCVeiwManager.instance.viewList["BattleField"].transform; } }
	static float Z { get { return P.transform.position.z; } }
	static float Y { get { return P.transform.position.y; } }
	static State Anim { get { return P.animatorManager.animatorState; } }

	static void Start()
	{
		Boot.Game();
		Game.Command("o");
	}

	static void RunTo(float z)
	{
		while (Z < z && D.playerLife > 0)
			Engine.Step(1);
	}

	// Moves the player on to lane x at z, in hops of 20 high above the road: one streaming step
	// each, as running makes them (a longer jump would start several streaming passes at once).
	static void To(float z, float x)
	{
		P.move_X = x;
		for (float h = Z + 20; h < z; h += 20)
		{
			P.transform.position = new Vector3(x, 20, h);
			Engine.Step(2);
		}
		P.transform.position = new Vector3(x, 0.05f, z);
		Engine.Step(1);
	}

	static void Press(string button)
	{
		CrossPlatformInputManager.SetButtonUp(button);
		Engine.Step(1);
	}

	static bool Near(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.01f; }
	static bool Played(string clip) { return TZ_MusicManager.playingAudioPool.Exists(a => a != null && a.name == "AudioObj:" + clip); }
	static string Text(string path) { return Hud.Find(path).GetComponent<Text>().text; }
	static bool Shown(Transform t, string path) { return t.Find(path).gameObject.activeSelf; }
	static List<Transform> Parts(Transform parent, string name) { return parent.Cast<Transform>().Where(t => t.name == name).ToList(); }

	static string Score()
	{
		string s = "";
		for (int k = 1; k <= 8; k++)
		{
			Image digit = Hud.Find("scoreBarBg/score" + k).GetComponent<Image>();
			if (digit.enabled)
				s = digit.sprite.name.Substring(digit.sprite.name.Length - 1) + s;
		}
		return s;
	}

	[Fact]
	public void WallRunOnAndOff()
	{
		Start();
		To(201, 2);
		Press("RIGHT");
		Assert.True(P.isRightWall);
		Assert.Equal(2.65f, P.move_X, 3);
		RunTo(205);
		Assert.Equal(3f, Y, 1);
		Press("UP");
		Engine.Step(1);
		Assert.False(P.isRightWall);
		Assert.Equal(2f, P.move_X, 3);
		Assert.Equal(State.stateJumpUp, Anim);

		// Back on the wall from the top of that jump, up at WALL_HIGH: its three coins are taken
		// there, until the wall time (2 s after leaving it) runs out.
		for (float y = -1; Y > y; Engine.Step(1))
			y = Y;
		Assert.True(Y > 5.5f);
		Press("RIGHT");
		Assert.True(P.isRightWall);
		RunTo(225);
		Assert.True(P.isRightWall);
		Assert.Equal(3f, Y, 1);
		Assert.Equal(3, D.getGoldNum);
		RunTo(234);
		Assert.False(P.isRightWall);
		Assert.Equal(2f, P.move_X, 3);
		Press("RIGHT");
		Assert.True(P.isRightWall);
		RunTo(236);
		Press("DOWN");
		Engine.Step(1);
		Assert.False(P.isRightWall);
		Assert.Equal(State.stateRoll, Anim); // dropping fast
		RunTo(237);
		Press("RIGHT");
		Assert.True(P.isRightWall);
		RunTo(241); // the wall ends at 240
		Assert.False(P.isRightWall);
		Assert.Equal(2f, P.move_X, 3);
		RunTo(246);
		Assert.True(P.characterController.isGrounded);
		Assert.Equal(3, D.playerLife);
	}

	[Fact]
	public void RoadStreamsAheadReusesItsPartsAndThePortalLeadsOntoTheNextRoad()
	{
		Start();
		RunTo(31); // five coins and the jade
		List<Transform> roads = Parts(S.scene_Transform, "road(Clone)");
		Assert.Equal(240f, roads.Max(r => r.position.z), 2); // placed up to LOAD_ROAD_DIS ahead
		Transform firstRoad = roads.Single(r => Mathf.Abs(r.position.z) < 0.01f);
		GameObject firstCoin = S.obsAndPropObj["prop_coin"].First(c => Mathf.Abs(c.transform.position.z - 62) < 0.01f);
		int gold = D.playerData.gold, jade = D.playerData.gostJade;

		To(585, 0);
		Assert.Equal(roads.Count, Parts(S.scene_Transform, "road(Clone)").Count);
		Assert.InRange(firstRoad.position.z, 280, 560); // the same copies, placed again ahead
		Assert.InRange(firstCoin.transform.position.z, 485, 555);
		Assert.Equal(20, S.obsAndPropObj["prop_coin"].Count);
		Transform portal = S.scene_Transform.Find("portal(Clone)");
		Assert.True(Near(new Vector3(0, -8, 600), portal.position));
		Assert.Equal(3, S.gameProgress); // the next road is read, but waits for the portal
		Assert.DoesNotContain(roads, r => r.position.z > 600);
		S.StartSetScenePosition(); // a streaming pass now places the next road's start, hidden
		Engine.Step(1);
		Assert.Contains(roads, r => Mathf.Abs(r.position.z - 795.6f) < 0.01f && r.position.y > 900);

		RunTo(601);
		Assert.True(D.onPortal);
		Assert.Equal(State.stateJumpInPortal, Anim);
		Assert.Equal(gold + 5, D.playerData.gold);
		Assert.Equal(jade + 1, D.playerData.gostJade);
		Assert.Equal(0, D.getGoldNum);
		Assert.True(Near(Vector3.zero, portal.Find("tunnel").localPosition));
		RunTo(615);
		Assert.Contains(roads, r => Mathf.Abs(r.position.z - 795.6f) < 0.01f && r.position.y == 0);

		To(690, 0);
		RunTo(795.6f); // the tunnel's end: five of its coins on the way
		Engine.Step(1);
		Assert.False(D.onPortal);
		Assert.Equal(State.stateRun, Anim);
		Assert.Equal(0.05f, Y, 1);
		Assert.Equal(5, D.getGoldNum);
		Assert.Contains(S.obsAndPropObj["prop_coin"], c => Near(c.transform.position, new Vector3(2, 0, 805.6f)));
		Engine.Step(40);
		Assert.True(Shown(Hud, "diffUp/diffUP1")); // the difficulty-up banner
	}

	[Fact]
	public void EachPickupTakesEffect()
	{
		Start();
		RunTo(45);
		Assert.Equal(5, D.getGoldNum);
		Assert.Equal(1, D.getGostJadeNum);
		Assert.Equal(2, P.energy);
		Assert.Equal("2", Text("infoBar/countText"));
		Assert.True(Played("se_pickItem"));

		// Fire (155) burns the two monsters at 172.
		To(150, 0);
		List<GameObject> near = S.obsAndPropObj["monster_land"].Where(m => Mathf.Abs(m.transform.position.z - 172) < 0.01f).ToList();
		Assert.Equal(2, near.Count);
		RunTo(158);
		Assert.True(P.temporaryStateList.ContainsKey(Controller.TempState.fire));
		Assert.All(near, m => Assert.True(Near(S.clonePos, m.transform.position)));
		while (P.temporaryStateList.ContainsKey(Controller.TempState.fire))
			Engine.Step(1); // FIRE_TIME

		To(272, 0);
		RunTo(276);
		Assert.True(P.temporaryStateList.ContainsKey(Controller.TempState.umbrella));
		Assert.True(Shown(P.transform, "effect_shield"));
		RunTo(309);
		Assert.True(P.temporaryStateList.ContainsKey(Controller.TempState.jumpDouble));
		Assert.True(Shown(P.transform, "effect_doubleJump"));

		// Alchemy (320): the ground monster at 332 and the flying one at 336 each leave a gold bag.
		RunTo(322);
		Assert.True(P.temporaryStateList.ContainsKey(Controller.TempState.alchemy));
		List<Transform> bags = Parts(P.transform.parent.Find("TempGameObj"), "prop_goldbag(Clone)");
		Assert.Contains(bags, b => Mathf.Abs(b.position.x) < 0.01f && b.position.z > 330 && b.position.z < 334);
		Assert.Contains(bags, b => Mathf.Abs(b.position.x - 2) < 0.01f && b.position.z > 334 && b.position.z < 338);
		Press("UP");
		Engine.Step(20);
		Press("UP"); // the second jump in the air
		Engine.Step(15);
		Assert.True(Y > 2.5f);

		To(378, 0);
		RunTo(381);
		Assert.True(Shown(Hud, "combo"));
		Assert.True(Shown(P.transform, "effect_combo"));

		// The jump pad (itemJump1) lifts the player SUPER_JUMP_HIGH_1 up, out of control until landing.
		To(442, 0);
		RunTo(446);
		Assert.False(D.canOperation);
		Assert.Equal(5.05f, P.maxHigh, 2);
		float top = 0;
		while (!D.canOperation)
		{
			Engine.Step(1);
			top = Mathf.Max(top, Y);
		}
		Assert.True(top >= P.maxHigh);

		RunTo(476);
		Assert.Equal(24f, D.speed);
		Assert.Equal(State.stateSprint, Anim);
		P.Sprint(D.normalspeed * 2, P.timeSprint); // again while it runs: still one sprint
		float z = Z;
		Engine.Step(1);
		Assert.Equal(0.4f, Z - z, 2);
		Engine.Step(244); // FLY_TIME
		Assert.Equal(D.normalspeed, D.speed);
		Assert.Equal(State.stateRun, Anim);
		Assert.Equal(3, D.playerLife);
	}

	[Fact]
	public void AGroundMonsterLungesFromTheNextLaneThenRunsOn()
	{
		Start();
		To(100, 2);
		MonsterAnimator m = S.obsAndPropObj["monster_land"].Select(o => o.GetComponent<MonsterAnimator>())
			.Single(a => Mathf.Abs(a.transform.position.x) < 0.5f && a.transform.position.z > 100 && a.transform.position.z < 113);
		for (int i = 0; i < 120 && m.monsterAnimatorState != MonsterAnimator.MonsterAnimatorState.stateLandAttack; i++)
			Engine.Step(1);
		Assert.Equal(MonsterAnimator.MonsterAnimatorState.stateLandAttack, m.monsterAnimatorState);
		Engine.Step(40); // past the end of its attack clip
		Assert.Equal(MonsterAnimator.MonsterAnimatorState.stateLandRun, m.monsterAnimatorState);
	}

	[Fact]
	public void ARoadLoadsWithoutObstaclesWhenNoLayoutFitsThePlayersLevel()
	{
		string dir = Boot.Game();
		D.playerData.Set_level(100); // past every layout's maxLevel
		Game.Command("quit");
		Boot.Game(dir);
		Assert.Contains(Parts(S.scene_Transform, "road(Clone)"), r => r.position.z > 100 && r.position.y == 0);
		Assert.DoesNotContain(S.obsAndPropObj["prop_coin"], c => c.transform.position.z > 0 && c.transform.position.z < 250);
	}

	[Fact]
	public void AnObstacleAheadKills()
	{
		Start();
		To(60, 0);
		RunTo(75);
		Assert.Equal(0, D.playerLife);
		Assert.InRange(Z, 69, 70);
		Assert.True(Played("se_collision"));
		Engine.Step(2);
		Assert.True(PCVeiwManager.instance.viewList["Relive"].activeSelf);
	}

	[Fact]
	public void SideHitsStaggerFireBurnsTheShieldHoldsAndAFallKills()
	{
		Start();
		To(86, 0);
		RunTo(90.2f);
		Press("RIGHT"); // into the side of the obstacle in lane 2
		Engine.Step(2);
		Assert.Equal(0f, P.move_X);
		Assert.Equal(State.stateRightStagger, Anim);
		Assert.Equal(2, D.playerLife);
		Assert.False(Shown(Hud, "infoBar/life3"));
		Assert.True(Played("se_collision"));

		RunTo(96);
		Press("RIGHT");
		RunTo(98);
		Press("RIGHT"); // against the road's edge: pushed back, no life lost
		Engine.Step(3);
		Assert.Equal(2f, P.move_X);
		Assert.Equal(2, D.playerLife);

		To(250, 0);
		RunTo(260); // the fire hazard at 258
		Assert.Equal(1, D.playerLife);
		RunTo(295); // the umbrella at 275 holds against the obstacle at 290
		Assert.Equal(1, D.playerLife);

		To(340, 20); // no ground below
		Engine.Step(90);
		Assert.Equal(1, D.playerLife);
		Engine.Step(30);
		Assert.Equal(0, D.playerLife);
	}

	[Fact]
	public void MonstersAreShotScoredAndHurt()
	{
		Start();
		To(36, 0);
		RunTo(46); // two energy
		To(92, 0);
		RunTo(106); // the ground monster at 112 is shot
		Assert.Equal(108, D.playerData.nowScore); // MonsterList 100, plus 8%
		Assert.Equal("108", Score());
		Assert.Equal("1", Text("infoBar/countText"));

		RunTo(124);
		Press("UP"); // the flying one at 135 is shot in the air
		RunTo(137);
		Assert.Equal(108 + 162 + 15, D.playerData.nowScore); // 150 plus 8%, and the second kill's combo bonus
		Assert.Equal("2", Text("combo/lianjiCountText"));
		Assert.Equal(0, P.energy);

		To(322, 0);
		RunTo(334); // without energy the one at 332 hurts
		Assert.Equal(2, D.playerLife);
		Assert.False(Shown(Hud, "infoBar/life3"));

		To(383, 0);
		RunTo(392); // two energy again
		Press("DOWN");
		RunTo(406); // rolling into the one at 408 hits it with one energy
		Assert.Equal(1, P.energy);
		Assert.Equal(2, D.playerLife);
		Assert.Equal(285 + 108 + 20, D.playerData.nowScore);
	}
}
