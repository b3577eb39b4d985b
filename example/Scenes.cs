// The engine's part of the start: Unity would load these two scenes from scene files; here they are
// built in code with the objects, children and settings that the game's scripts look up.
using System;
using UnityEngine;
using UnityEngine.UI;
using CheckInput;
using MusicManagera;

namespace Example
{
	public static class Scenes
	{
		/// <summary>
		/// Defaults that Main replaces from --server and --http; BuildGameScene copies them into
		/// the network components, so they must be set before the scene loads.
		/// </summary>
		public static string server = "127.0.0.1";
		public static int port = 20000;
		public static string http = "http://127.0.0.1:9989";
		/// <summary>
		/// Null until the game scene is built; the gm command sends through it.
		/// </summary>
		public static CNetWorkingHandler network;

		public static void Register()
		{
			Prefabs.Register();
			Engine.RegisterPrefab("Audio/AudioObj", AudioObj);
			Engine.RegisterScene("Loding", () => new GameObject("Loding").AddComponent<Loding>());
			Engine.RegisterScene("GameScene", BuildGameScene);
		}

		/// <summary>The sound prefab TZ_MusicManager copies: tagged "sound", with AudioSource and TZ_AudioSourceObj.</summary>
		public static GameObject AudioObj()
		{
			GameObject go = new GameObject("AudioObj");
			go.tag = "sound";
			go.AddComponent<AudioSource>();
			go.AddComponent<TZ_AudioSourceObj>();
			return go;
		}

		/// <summary>A child under parent, made along a path such as "a/b/c" (existing parts are reused).</summary>
		public static GameObject Node(Transform parent, string path)
		{
			// Each part is looked up under the current parent and made only when absent, so after
			// Node(c, "a/b") a call for "a/c" reuses a. With a null parent every part is new, the
			// first one unparented and each later one under the one before.
			GameObject go = null;
			foreach (string name in path.Split('/'))
			{
				Transform found = parent != null ? parent.Find(name) : null;
				go = found != null ? found.gameObject : new GameObject(name);
				if (found == null && parent != null)
					go.transform.SetParent(parent, false);
				parent = go.transform;
			}
			return go;
		}

		static T Add<T>(Transform parent, string path) where T : Component
		{
			return Node(parent, path).AddComponent<T>();
		}

		/// <summary>
		/// Roots start inactive so that no script on them wakes while the scene is still being
		/// built; the last loop turns them on.
		/// </summary>
		static GameObject Root(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		static void BuildGameScene()
		{
			// Canvas and its views: the hierarchy first, so the scripts find their children when they wake.
			GameObject canvas = Root("Canvas");
			Transform c = canvas.transform;
			GameObject main = Node(c, "MainStage");
			foreach (string b in new[] { "start", "quit" })
			{
				Add<Image>(main.transform, b);
				Add<Text>(main.transform, b + "/Text").text = b;
			}
			Add<Text>(main.transform, "record/score");
			main.AddComponent<MainVeiwControll>();
			GameObject relive = Node(c, "Relive");
			Add<Image>(relive.transform, "noticeBorder/rebornBar/countdownBarBg/progressBar");
			foreach (string t in new[] { "countdownBarBg/sencondText", "taskText", "btnReborn/numText", "countdownBarBg/sourceBg/numText" })
				Add<Text>(relive.transform, "noticeBorder/rebornBar/" + t);
			relive.AddComponent<ReliveView>();
			GameObject battle = Node(c, "BattleField");
			Add<Text>(battle.transform, "combo/lianjiCountText");
			for (int i = 1; i <= 8; i++)
				Add<Image>(battle.transform, "scoreBarBg/score" + i);
			for (int i = 1; i <= 4; i++)
				Node(battle.transform, "diffUp/diffUP" + i);
			Add<Text>(battle.transform, "infoBar/countText");
			for (int i = 1; i <= 3; i++)
				Add<Image>(battle.transform, "infoBar/life" + i);
			battle.AddComponent<BattleTopCenterView>();
			// The views are turned off before PCVeiwManager is added; the canvas is still
			// inactive, so none of their scripts has woken yet.
			foreach (GameObject view in new[] { main, relive, battle })
				view.SetActive(false);
			canvas.AddComponent<PCVeiwManager>();
			GameObject logo = Node(c, "Logo");
			logo.AddComponent<Image>();
			logo.AddComponent<LogoController>().imageLogo_Image = logo.GetComponent<Image>();
			logo.AddComponent<LogoAndLoadingShow>();

			// The player under the game root, beside the pools the scripts find through its parent.
			GameObject game = Root("Game");
			GameObject player = Node(game.transform, "Player");
			player.tag = "Player";
			player.layer = LayerMask.NameToLayer("Player");
			// The start ground's top is at y 0 and it spans z -30 to 0, so the player begins at
			// its middle, 0.02 below the top.
			player.transform.position = new Vector3(0f, -0.02f, -15f);
			player.transform.localEulerAngles = new Vector3(0, 180, 0);
			CharacterController cc = player.AddComponent<CharacterController>();
			// Centre 0.78 and height 1.5 put the capsule from 0.03 to 1.53 above the player's
			// origin.
			cc.center = new Vector3(0f, 0.78f, 0f);
			cc.height = 1.5f;
			cc.radius = 0.3f;
			player.AddComponent<Animator>();
			foreach (string child in new[] { "yanwu", "effect_combo", "effect_doubleJump", "effect_shield" })
				Node(player.transform, child).SetActive(false);
			// The upper ray origin keeps the name "GameObject"; both origins sit 0.338 along the
			// player's local z, at heights 1.5 and 1.
			GameObject ray = Node(player.transform, "GameObject");
			ray.transform.localPosition = new Vector3(0f, 1.5f, 0.338f);
			GameObject forwardRay = Node(player.transform, "forwardRay");
			forwardRay.transform.localPosition = new Vector3(0f, 1f, 0.338f);
			CheckCollider check = player.AddComponent<CheckCollider>();
			check.checkRay_GameObject = ray;
			check.checkForwardRay_GameObject = forwardRay;
			player.AddComponent<AnimatorManager>();
			player.AddComponent<Controller>();
			Node(game.transform, "TempGameObj");
			Transform scenePart = Node(game.transform, "ScenePartObj").transform;
			Transform obstacles = Node(game.transform, "ObsAndPropObj").transform;

			GameObject ground = Root("StartGround");
			ground.tag = "Ground";
			ground.layer = LayerMask.NameToLayer("Ground");
			BoxCollider box = ground.AddComponent<BoxCollider>();
			// A box 6 wide, 1 deep and 30 long: x -3 to 3, y -1 to 0, z -30 to 0.
			box.center = new Vector3(0f, -0.5f, -15f);
			box.size = new Vector3(6f, 1f, 30f);

			GameObject door = Root("Door");
			door.transform.position = new Vector3(0f, 0f, -6f);
			door.AddComponent<OpenTheDoor>().ani = door.AddComponent<Animator>();

			GameObject camera = Root("Main Camera");
			// 1.5 up and 4 back in z from the player's start; CameraFollow's Awake records this as
			// the pose Reset returns to.
			camera.transform.position = new Vector3(0f, 1.5f, -19f);
			camera.AddComponent<CameraFollow>();

			GameObject managers = Root("Managers");
			managers.AddComponent<TZ_CheckInput>();
			// The music manager gets its source from the sound prefab and seven clips below: the
			// m_ ones 60 s long (44100 × 60 samples at 44100 Hz), the others half a second (22050
			// samples).
			TZ_MusicManager music = managers.AddComponent<TZ_MusicManager>();
			// Loads the prefab Register added under "Audio/AudioObj", so Register must run before
			// the scene is built.
			music.audiosourceObj = Resources.Load<GameObject>("Audio/AudioObj").GetComponent<AudioSource>();
			// The game plays its music through Play and PlayFadeAll too, which look in the sound list.
			foreach (string se in new[] { "se_pickItem", "se_collision", "se_move", "se_hit", "se_revive", "m_mainmenu", "m_bgm1" })
				music.audioclips.Add(AudioClip.Create(se, se.StartsWith("m_") ? 44100 * 60 : 22050, 1, 44100, false));
			managers.AddComponent<AllConfDataHandleScript>();
			SceneCreateScript create = managers.AddComponent<SceneCreateScript>();
			create.scene_Transform = scenePart;
			create.obsAndProp_Transform = obstacles;
			// CrcTest only logs the device ID and its CRC-32 when it starts.
			managers.AddComponent<CrcTest>();

			GameObject net = Root("Network");
			network = net.AddComponent<CNetWorkingHandler>();
			// Copied once here; later changes to server, port or http do not reach these
			// components.
			network.SERVER_DOMAIN_OR_IP = server;
			network.SERVER_PORT = port;
			net.AddComponent<HTTPGetMsg>().HttpServerIp = http;
			net.AddComponent<HTTPGetMsgPost>().HttpServerIp = http;

			// Each root wakes its scripts as it is turned on, in this order, canvas first and
			// Network last.
			foreach (GameObject root in new[] { canvas, game, ground, door, camera, managers, net })
				root.SetActive(true);
		}
	}
}
