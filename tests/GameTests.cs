/*
 * Drives the whole game through Boot.Game and Game.Command keystrokes, stepping frames with
 * Engine.Step. Views are read by name from PCVeiwManager.viewList and labels by child path. Each
 * test boots afresh. Two tests boot twice: one to quit from the menu, and one on the same folder
 * to read back what the first boot saved.
 */
using System.IO;
using MojingSample.CrossPlatformInput;
using MusicManagera;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Game = Example.Game;

/// <summary>Start, menu, running, death and relive, saving and the debug keys, through the example's scenes.</summary>
public class GameTests
{
	static GameObject View(string name) { return PCVeiwManager.instance.viewList[name]; }
	static Text Label(string view, string path) { return View(view).transform.Find(path).GetComponent<Text>(); }
	static Controller Player { get { return Controller.instance; } }
	static PlayerData Data { get { return AllPlayerDataHandleScript.instance.playerData; } }

	static void Run()
	{
		// Sixty frames carry the player past z 0, where the door is expected to have closed again.
		Game.Command("o");
		Engine.Step(60);
	}

	[Fact]
	public void StartLoadsEverythingAndShowsTheMenu()
	{
		Boot.Game();
		Assert.NotEmpty((System.Collections.Generic.List<TheScenePart>)AllConfDataHandleScript.instance.GetDicitonaryData("TheScenePart", 6));
		Assert.NotEmpty((System.Collections.Generic.List<TheScenePart>)AllConfDataHandleScript.instance.GetDicitonaryData("TheObsPart", 6));
		Assert.NotEmpty(SceneCreateScript.instance.obsAndPropObj["prop_coin"]);
		Assert.True(View("MainStage").activeSelf);
		Assert.False(View("BattleField").activeSelf);
		Assert.Equal("0", Label("MainStage", "record/score").text);
		Assert.True(PCVeiwManager.instance.transform.Find("Logo") == null);
		Assert.True(TZ_MusicManager.isPlaying("m_mainmenu"));
	}

	[Fact]
	public void MenuChoosesAndStartsARun()
	{
		Boot.Game();
		// "s" moves the menu choice to quit: its label grows to 55, start shrinks to 40 and the
		// quit button is tinted. "w" moves the choice back.
		Game.Command("s");
		Assert.Equal(55, Label("MainStage", "quit/Text").fontSize);
		Assert.Equal(40, Label("MainStage", "start/Text").fontSize);
		Assert.Equal(new Color(0.5f, 0.8f, 0.5f), View("MainStage").transform.Find("quit").GetComponent<Image>().color);
		Game.Command("w");
		Assert.Equal(55, Label("MainStage", "start/Text").fontSize);
		Game.Command("o");
		Assert.True(View("BattleField").activeSelf);
		Assert.False(View("MainStage").activeSelf);
		Assert.True(TZ_MusicManager.isPlaying("m_bgm1"));
		Engine.Step(20);
		Assert.Equal("open", OpenTheDoor.instance.ani.currentState);
	}

	[Fact]
	public void MenuQuitAndMouseClick()
	{
		Boot.Game();
		// "c" also starts the run straight from the menu.
		Game.Command("c");
		Assert.True(PCVeiwManager.instance.isStartGame);
		Assert.True(View("BattleField").activeSelf);

		string dir = Boot.Game();
		// With the save file deleted, choosing quit makes Command return false, asks the engine to
		// quit and writes the file again.
		File.Delete(Path.Combine(dir, "userdata.conf"));
		Game.Command("s");
		Assert.False(Game.Command("o"));
		Assert.True(Engine.quitRequested);
		Assert.True(File.Exists(Path.Combine(dir, "userdata.conf")));
	}

	[Fact]
	public void RunningChangesLaneJumpsRollsAndTheDoorCloses()
	{
		Boot.Game();
		Run();
		Assert.True(Player.transform.position.z > 0);
		Assert.Equal("close", OpenTheDoor.instance.ani.currentState);
		float z = Player.transform.position.z;
		// "a" moves one lane left, to -2. The command also advances frames, since z grows by more
		// than 4 and the move sound plays.
		Game.Command("a");
		Assert.Equal(-2f, Player.move_X);
		Assert.Equal(-2f, Player.transform.position.x, 1);
		Assert.True(Player.transform.position.z > z + 4);
		Assert.Contains(TZ_MusicManager.playingAudioPool, a => a != null && a.name == "AudioObj:se_move");
		Game.Command("d");
		Assert.Equal(0f, Player.move_X);
		Assert.InRange(CameraFollow.instance.transform.position.z, Player.transform.position.z - 8, Player.transform.position.z);

		// A released UP lifts the player above 1 within 15 frames. DOWN in the air brings the
		// player to the ground within 8 frames, in the roll state.
		CrossPlatformInputManager.SetButtonUp("UP");
		Engine.Step(15);
		Assert.True(Player.transform.position.y > 1);
		Assert.Equal(AnimatorManager.AnimatorState.stateJumpUp, Player.animatorManager.animatorState);
		CrossPlatformInputManager.SetButtonUp("DOWN");
		Engine.Step(8);
		Assert.True(Player.characterController.isGrounded);
		Assert.Equal(AnimatorManager.AnimatorState.stateRoll, Player.animatorManager.animatorState);
		// After 150 more frames, a DOWN on the ground rolls again, and the controller height reads
		// 0 during the roll.
		Engine.Step(150);
		CrossPlatformInputManager.SetButtonUp("DOWN");
		Engine.Step(2);
		Assert.Equal(AnimatorManager.AnimatorState.stateRoll, Player.animatorManager.animatorState);
		Assert.Equal(0f, Player.characterController.height);
	}

	[Fact]
	public void DeathReliveAndCountdownBackToTheMenu()
	{
		Boot.Game();
		Run();
		Data.Set_nowScore(120);
		AllPlayerDataHandleScript.instance.Set_getGoldNum();
		// Life 0 opens the Relive view two frames later with its countdown at 5. "o" then relives
		// with three lives and the shield shown.
		AllPlayerDataHandleScript.instance.Set_playerLife(0);
		Engine.Step(2);
		Assert.True(View("Relive").activeSelf);
		Assert.Equal("5", Label("Relive", "noticeBorder/rebornBar/countdownBarBg/sencondText").text);
		Game.Command("o");
		Assert.False(View("Relive").activeSelf);
		Assert.Equal(50, Data.gold);
		Assert.Equal(3, AllPlayerDataHandleScript.instance.playerLife);
		Assert.True(Player.transform.Find("effect_shield").gameObject.activeSelf);

		// On the second death in the run, "o" leaves the view open. Running 6 * 60 frames lets the
		// countdown finish and return to the menu, where 120 becomes the record.
		AllPlayerDataHandleScript.instance.Set_playerLife(0);
		Engine.Step(2);
		Game.Command("o");
		Assert.True(View("Relive").activeSelf);
		Engine.Step(6 * 60);
		Assert.False(View("Relive").activeSelf);
		Assert.True(View("MainStage").activeSelf);
		Assert.Equal(51, Data.gold);
		Assert.Equal(120, Data.maxScore);
		Assert.Equal("120", Label("MainStage", "record/score").text);
		Assert.True(TZ_MusicManager.isPlaying("m_mainmenu"));
	}

	[Fact]
	public void UserDataIsWrittenOnQuitPauseAndFocusAndReadOnTheNextStart()
	{
		string dir = Boot.Game();
		string file = Path.Combine(dir, "userdata.conf");
		Assert.Contains("\"ladderId\":1,", PlayerPrefs.GetString("data.jigong")); // saved whole at the first start
		Assert.Contains("\"surplusRefresh\":5,", PlayerPrefs.GetString("data.jigong"));
		// After each message the file is loaded back, using userDataKey, into a separate object
		// and compared. Pause is sent with true and focus with false.
		AllPlayerDataHandleScript saved = new AllPlayerDataHandleScript();
		foreach (string message in new[] { "OnApplicationPause", "OnApplicationFocus" })
		{
			Data.Set_gold(Data.gold + 1);
			Engine.SendApplicationMessage(message, message == "OnApplicationPause");
			ConfigurationUtility.LoadConfig(ref saved, "userdata.conf", dir + "/", AllConfDataHandleScript.userDataKey);
			Assert.Equal(Data.gold, saved.playerData.gold);
		}
		// Gold, record and the closed sound are set before quitting, and are expected back after
		// booting again on the same folder.
		Data.Set_gold(345);
		Data.Set_maxScore(77);
		TZ_MusicManager.CloseSound();
		Game.Command("quit");

		Boot.Game(dir);
		Assert.Equal(345, Data.gold);
		Assert.Equal("77", Label("MainStage", "record/score").text);
		Assert.True(TZ_MusicManager.IsSoundClose);
		Assert.Contains("\"maxScore\":77", PlayerPrefs.GetString("data.jigong"));
	}

	[Fact]
	public void DebugKeysSwitchSpeedAndRevive()
	{
		Boot.Game();
		Run();
		// The first "r" sets speed 10, and later presses switch between 50 and 10.
		Game.Command("r");
		Assert.Equal(10f, AllPlayerDataHandleScript.instance.speed);
		Game.Command("r");
		Assert.Equal(50f, AllPlayerDataHandleScript.instance.speed);
		Game.Command("r");
		Assert.Equal(10f, AllPlayerDataHandleScript.instance.speed);

		// A double jump is granted before dying. "q" then revives from the Relive view, restoring
		// three lives and the shield.
		Player.UseTempStata(Controller.TempState.jumpDouble, 10);
		AllPlayerDataHandleScript.instance.Set_playerLife(0);
		Engine.Step(2);
		Assert.True(View("Relive").activeSelf);
		Game.Command("q");
		Assert.False(View("Relive").activeSelf);
		Assert.Equal(3, AllPlayerDataHandleScript.instance.playerLife);
		Assert.True(Player.transform.Find("effect_shield").gameObject.activeSelf);
		// The double jump ends with the life it came with.
		Assert.False(Player.temporaryStateList.ContainsKey(Controller.TempState.jumpDouble));
		Assert.False(Player.transform.Find("effect_doubleJump").gameObject.activeSelf);
	}
}
