/*
 * Checks the swipe reader and several scene components by stepping the engine one frame at a time.
 * A Reader placed next to TZ_CheckInput records one CheckInput result per Update. Frame and Mouse
 * set the touches or the mouse, step a frame and return the newest result. Each test calls
 * Engine.Reset before building its own objects, and Player builds the tagged player that the door
 * and fire components measure against.
 */
using System.Collections.Generic;
using CheckInput;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// TZ_CheckInput and the components the game drops on objects.
public class ComponentTests
{
	// Reads TZ_CheckInput once a frame, as the host's Update does.
	public class Reader : MonoBehaviour
	{
		public List<InputDriction> got = new List<InputDriction>();
		void Update() { got.Add(TZ_CheckInput.instance.CheckInput()); }
	}

	/// <summary>
	/// Static, so Frame and Mouse read from the Reader that NewInput built most recently.
	/// </summary>
	static Reader reader;

	static TZ_CheckInput NewInput()
	{
		Engine.Reset();
		GameObject go = new GameObject("Input");
		TZ_CheckInput input = go.AddComponent<TZ_CheckInput>();
		reader = go.AddComponent<Reader>();
		return input;
	}

	static Touch T(TouchPhase phase, float x, float y)
	{
		return new Touch { phase = phase, position = new Vector2(x, y) };
	}

	/// <summary>
	/// Called with no arguments it sets no touches, which ends a touch drag before a test switches
	/// to the mouse.
	/// </summary>
	static InputDriction Frame(params Touch[] touches)
	{
		Input.SetTouches(touches);
		Engine.Step();
		return reader.got[reader.got.Count - 1];
	}

	static InputDriction Mouse(float x, float y, bool held)
	{
		Input.SetMouse(new Vector3(x, y, 0), held);
		Engine.Step();
		return reader.got[reader.got.Count - 1];
	}

	[Theory]
	[InlineData(0, 40, InputDriction.Up)]
	[InlineData(10, -40, InputDriction.Down)]
	[InlineData(-40, 0, InputDriction.Left)]
	[InlineData(40, 10, InputDriction.Right)]
	public void Drag_GivesItsDirection_FromTouchAndFromMouse(float dx, float dy, InputDriction want)
	{
		TZ_CheckInput input = NewInput();
		// The first touch only marks the start and gives Null. A move of 40 from it yields the
		// larger axis: (0, 40) gives Up, and (40, 10) gives Right.
		Assert.Equal(InputDriction.Null, Frame(T(TouchPhase.Began, 100, 100)));
		Assert.Equal(want, Frame(T(TouchPhase.Moved, 100 + dx, 100 + dy)));
		Frame();
		// With touch input off, the same drag comes from the held mouse, and releasing the mouse
		// ends that drag.
		input.set_touchInput(false);
		Assert.Equal(InputDriction.Null, Mouse(300, 300, true));
		Assert.Equal(want, Mouse(300 + dx, 300 + dy, true));
		Mouse(300 + dx, 300 + dy, false);
		input.set_keyCodeInput(false);
		Mouse(300, 300, true);
		// With set_keyCodeInput(false) as well, the mouse drag is expected to give only Null.
		Assert.Equal(InputDriction.Null, Mouse(300 + dx, 300 + dy, true));
	}

	[Fact]
	public void OneDirectionPerDrag_ReleaseOrTwoTouchesReset()
	{
		TZ_CheckInput input = NewInput();
		Frame(T(TouchPhase.Began, 100, 100));
		// Only the first direction of a drag counts, so further moves of the same touch give Null
		// even when they turn right.
		Assert.Equal(InputDriction.Up, Frame(T(TouchPhase.Moved, 100, 140)));
		Assert.Equal(InputDriction.Null, Frame(T(TouchPhase.Moved, 100, 200)));
		Assert.Equal(InputDriction.Null, Frame(T(TouchPhase.Moved, 160, 200)));
		Frame(T(TouchPhase.Ended, 160, 200));
		// After Ended, a move 40 to the right of where that touch ended reads Right again.
		Assert.Equal(InputDriction.Right, Frame(T(TouchPhase.Moved, 200, 200)));
		Frame(T(TouchPhase.Moved, 200, 200), T(TouchPhase.Began, 0, 0));
		Assert.Equal(InputDriction.Right, Frame(T(TouchPhase.Moved, 240, 200)));

		Frame();
		input.set_touchInput(false);
		Mouse(0, 0, true);
		Assert.Equal(InputDriction.Left, Mouse(-40, 0, true));
		Assert.Equal(InputDriction.Null, Mouse(-40, -80, true));
		Mouse(-40, -80, false);
		Mouse(-40, -80, true);
		Assert.Equal(InputDriction.Down, Mouse(-40, -120, true));
	}

	[Fact]
	public void Drag_MustBeLongerThanTheMinimumSeparation()
	{
		TZ_CheckInput input = NewInput();
		Frame(T(TouchPhase.Began, 100, 100));
		// A move of 30 is not enough and 31 is. At a minimum of 50, 45 gives Null and 51 gives Up.
		Assert.Equal(InputDriction.Null, Frame(T(TouchPhase.Moved, 100, 130)));
		Assert.Equal(InputDriction.Up, Frame(T(TouchPhase.Moved, 100, 131)));
		Frame();
		input.set_minSeperation(50);
		Frame(T(TouchPhase.Began, 100, 100));
		Assert.Equal(InputDriction.Null, Frame(T(TouchPhase.Moved, 100, 145)));
		Assert.Equal(InputDriction.Up, Frame(T(TouchPhase.Moved, 100, 151)));
	}

	[Fact]
	public void RotationWithDrag_TurnsTheTargetBothWays()
	{
		Engine.Reset();
		GameObject image = new GameObject("image");
		GameObject target = new GameObject("target");
		RotationWithDrag rot = new GameObject("rotator").AddComponent<RotationWithDrag>();
		rot.image = image.AddComponent<Image>();
		rot.target = target.transform;
		// The step lets the rotator set itself up, after which the test expects an
		// EventTriggerListener on the image.
		Engine.Step();
		EventTriggerListener listener = image.GetComponent<EventTriggerListener>();
		// 180 degrees a second at a frame per event: 3 degrees.
		listener.OnDrag(new PointerEventData { delta = new Vector2(5, 0) });
		// A drag of 5 to the right turns the target 3 degrees back, from 0 to 357, and a vertical
		// drag leaves it. The two leftward drags each turn it 3 forward, so 357 + 6 wraps to 3.
		Assert.Equal(357f, target.transform.eulerAngles.y, 1);
		listener.OnDrag(new PointerEventData { delta = new Vector2(0, 5) });
		Assert.Equal(357f, target.transform.eulerAngles.y, 1);
		listener.OnDrag(new PointerEventData { delta = new Vector2(-5, 0) });
		listener.OnDrag(new PointerEventData { delta = new Vector2(-1, 9) });
		Assert.Equal(3f, target.transform.eulerAngles.y, 1);
	}

	// A player the components find (tag Player, Controller.instance); its Controller is woken (Awake sets
	// instance) but switched off, so the run itself never starts.
	static GameObject Player(float z)
	{
		Engine.Reset();
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.transform.position = new Vector3(0, 0, z);
		player.AddComponent<Controller>().enabled = false;
		return player;
	}

	[Fact]
	public void OpenTheDoor_OpensWithin4AndClosesFromZ0()
	{
		// Player at -15 and door at -6: nothing happens 4.1 away (z -10.1), the door opens at 3.9
		// away (z -9.9), stays open up to z -0.1, and closes once z reaches 0.
		GameObject player = Player(-15);
		GameObject door = new GameObject("Door");
		door.transform.position = new Vector3(0, 0, -6);
		OpenTheDoor open = door.AddComponent<OpenTheDoor>();
		Animator ani = open.ani = door.AddComponent<Animator>();
		OpenTheDoor.instance.CheckOpenTheDoor();
		player.transform.position = new Vector3(0, 0, -10.1f);
		Engine.Step(5);
		Assert.Equal("", ani.currentState);
		player.transform.position = new Vector3(0, 0, -9.9f);
		Engine.Step();
		Assert.Equal("open", ani.currentState);
		player.transform.position = new Vector3(0, 0, -0.1f);
		Engine.Step(5);
		Assert.Equal("open", ani.currentState);
		player.transform.position = new Vector3(0, 0, 0);
		Engine.Step();
		Assert.Equal("close", ani.currentState);
	}

	[Fact]
	public void FireEffect_GoesOneSecondAfterThePlayerPasses()
	{
		GameObject player = Player(0);
		GameObject fire = new GameObject("obs_fire");
		fire.transform.position = new Vector3(0, 0, 5);
		GameObject flame = new GameObject("flame");
		flame.transform.SetParent(fire.transform, false);
		flame.AddComponent<FireEffect>();
		// The flame stays while the player stands at the fire's z. Once the player passes to 5.1
		// it is still there after 55 frames and gone by 65, while its parent obs_fire remains.
		Engine.Step(30);
		player.transform.position = new Vector3(0, 0, 5);
		Engine.Step(30);
		Assert.True(flame != null);
		player.transform.position = new Vector3(0, 0, 5.1f);
		Engine.Step(55);
		Assert.True(flame != null);
		Engine.Step(10);
		Assert.True(flame == null);
		Assert.True(fire != null);
	}
}
