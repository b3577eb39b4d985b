// The game's prefabs, built in code: each holds only the components and children its scripts use.
// Roads are 40 long with their top at y 0 (lanes x = -2, 0, 2); the portal's origin is 8 below the road.
// Tags, layers and collider sizes follow the rays and triggers of CheckCollider and the monster scripts.
using UnityEngine;

namespace Example
{
	public static class Prefabs
	{
		public static void Register()
		{
			Engine.RegisterPrefab("Prefab/Scene/road", () => Road(false));
			Engine.RegisterPrefab("Prefab/Scene/road_wall", () => Road(true));
			Engine.RegisterPrefab("Prefab/Scene/portal", Portal);
			string[] props = { "prop_coin", "prop_jade", "prop_energy", "prop_fire", "prop_jumpDouble", "prop_umbrella",
				"prop_alchemy", "prop_sprint", "prop_combo" };
			for (int i = 0; i < props.Length; i++)
			{
				string name = props[i];
				Item.TypeItem type = Item.TypeItem.gold + i;
				Engine.RegisterPrefab("Prefab/Obs_Prop_Monster/" + name, () => Pickup(null, name, type));
			}
			Engine.RegisterPrefab("Prefab/Obs_Prop_Monster/prop_goldbag", () => Pickup(null, "prop_goldbag", Item.TypeItem.gold));
			Engine.RegisterPrefab("Prefab/Obs_Prop_Monster/prop_jump", () =>
			{
				// The level file sets itemJump1..3 and the jump length on each placed copy.
				GameObject go = Box(null, "prop_jump", "Item", "Item", new Vector3(0f, 0.25f, 0f), new Vector3(1.6f, 0.5f, 1.6f), true);
				go.AddComponent<Item>().typeItem = Item.TypeItem.itemJump1;
				return go;
			});
			Engine.RegisterPrefab("Prefab/Obs_Prop_Monster/obs_block", () =>
			{
				// Solid, so the forward ray kills and the side rays stagger; a jump clears it.
				GameObject go = Box(null, "obs_block", "Item", "Item", new Vector3(0f, 1f, 1.5f), new Vector3(1.6f, 2f, 3f), false);
				go.AddComponent<Item>().typeItem = Item.TypeItem.obstacle;
				return go;
			});
			Engine.RegisterPrefab("Prefab/Obs_Prop_Monster/obs_fire", () =>
			{
				// Default layer, so no ray sees it; the flame child (FireEffect) goes once the player passes.
				GameObject go = Box(null, "obs_fire", "Fx", "Default", new Vector3(0f, 0.5f, 0f), new Vector3(1.6f, 1f, 1.6f), true);
				Child(go.transform, "flame", Vector3.zero).AddComponent<FireEffect>();
				return go;
			});
			Engine.RegisterPrefab("Prefab/Obs_Prop_Monster/monster_land", () =>
			{
				GameObject go = Monster("monster_land", "Monster", new Vector3(0f, 1f, 0f), new Vector3(1.6f, 2f, 1.6f));
				go.AddComponent<MonsterControl>().checkCollider = Child(go.transform, "ray", new Vector3(0f, 0.8f, 0f));
				Child(go.transform, "CheckBox", new Vector3(0f, 1f, 0f));
				return go;
			});
			Engine.RegisterPrefab("Prefab/Obs_Prop_Monster/monster_fly", () =>
			{
				// Placed 2.5 above the road: its trigger reaches down to the running player.
				GameObject go = Monster("monster_fly", "FlyMonster", new Vector3(0f, -0.5f, 0f), new Vector3(2f, 3f, 2f));
				go.AddComponent<FlyMonsterControl>();
				Child(Child(go.transform, "monsterLife", Vector3.zero).transform, "blood", Vector3.zero).AddComponent<TextMesh>();
				return go;
			});
			Engine.RegisterPrefab("Prefab/Effect/Panda/effect_player01Atk01", () =>
			{
				GameObject go = Box(null, "effect_player01Atk01", "Untagged", "Default", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), true);
				go.AddComponent<Rigidbody>();
				go.AddComponent<BulletControl>();
				return go;
			});
			foreach (string path in new[] { "Panda/ef_gongneng_jinbi", "Panda/effect_itemFire", "Effect_lightCombo/guangshu" })
				Engine.RegisterPrefab("Prefab/Effect/" + path, () => new GameObject(path.Substring(path.IndexOf('/') + 1)));
		}

		static GameObject Box(Transform parent, string name, string tag, string layer, Vector3 center, Vector3 size, bool trigger)
		{
			GameObject go = new GameObject(name);
			go.tag = tag;
			go.layer = LayerMask.NameToLayer(layer);
			if (parent != null)
				go.transform.SetParent(parent, false);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = center;
			box.size = size;
			box.isTrigger = trigger;
			return go;
		}

		static GameObject Child(Transform parent, string name, Vector3 localPosition)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = localPosition;
			return go;
		}

		static GameObject Pickup(Transform parent, string name, Item.TypeItem type)
		{
			GameObject go = Box(parent, name, "Item", "Item", new Vector3(0f, 0.8f, 0f), Vector3.one, true);
			go.AddComponent<Item>().typeItem = type;
			return go;
		}

		static GameObject Monster(string name, string tag, Vector3 center, Vector3 size)
		{
			// No CharacterController: a second collider would count the monster twice in OverlapSphere.
			GameObject go = Box(null, name, tag, "Monster", center, size, true);
			go.AddComponent<Animator>();
			go.AddComponent<MonsterAnimator>();
			return go;
		}

		// The floor (its transform at y 0, which GetGroundHigh reads) and, on each side, a 2-high edge for
		// the side rays, or a wall 1 beside the outer lane for wall runs.
		static GameObject Road(bool walls)
		{
			GameObject go = Box(null, walls ? "road_wall" : "road", "GroundNoM", "Ground", new Vector3(0f, -0.5f, 20f), new Vector3(7f, 1f, 40f), false);
			foreach (int side in new[] { -1, 1 })
			{
				GameObject b = walls
					? Box(go.transform, side < 0 ? "wallL" : "wallR", "Untagged", "Wall", new Vector3(0f, 5f, 20f), new Vector3(0.5f, 10f, 40f), false)
					: Box(go.transform, side < 0 ? "edgeL" : "edgeR", "Ground", "Ground", new Vector3(0f, 1f, 20f), new Vector3(0.5f, 2f, 40f), false);
				b.transform.localPosition = new Vector3(side * (walls ? 3.25f : 3.75f), 0f, 0f);
			}
			return go;
		}

		// Entered through the door trigger at road height; the tunnel's floor runs 195.6 on to the next road.
		static GameObject Portal()
		{
			GameObject go = Box(null, "portal", "Poutal", "Default", Vector3.zero, new Vector3(7f, 1f, 4f), true);
			GameObject door = Box(go.transform, "door", "Item", "Item", new Vector3(0f, 15f, 1f), new Vector3(8f, 30f, 2f), true);
			door.transform.localPosition = new Vector3(0f, 8f, 0f);
			door.AddComponent<Item>().typeItem = Item.TypeItem.portal;
			Transform tunnel = Child(go.transform, "tunnel", Vector3.zero).transform;
			Box(tunnel, "floor", "GroundNoM", "Ground", new Vector3(0f, -0.5f, 97.8f), new Vector3(7f, 1f, 195.6f), false)
				.transform.localPosition = new Vector3(0f, 8f, 0f);
			for (int i = 1; i <= 9; i++)
				Pickup(tunnel, "Coin" + i, Item.TypeItem.gold).transform.localPosition = new Vector3(0f, 8f, 20f * i);
			return go;
		}
	}
}
