// The start: boots the game on the Unity stand-in, feeds the headset's buttons from typed commands,
// runs the frame loop and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using MojingSample.CrossPlatformInput;
using MsgPack;
using Rtools;

namespace Example
{
	public static class Game
	{
		/// <summary>
		/// When true, Step sleeps 16 ms per frame (1000 / 60 in integer division), about 60 frames
		/// a second; false runs frames without waiting.
		/// </summary>
		public static bool pace = true;

		/// <summary>Boots into the main menu; shown runs when the menu first shows, before the logo fades.</summary>
		public static void Boot(string dataDir, Action shown = null)
		{
			Engine.Reset();
			if (dataDir != null)
				Application.persistentDataPath = dataDir;
			Scenes.Register();
			Engine.LoadScene("Loding");
			// Gives up after 3600 frames, about a minute when paced; shown still runs even if
			// MainStage never became active.
			for (int i = 0; i < 3600 && (PCVeiwManager.instance == null || !PCVeiwManager.instance.viewList["MainStage"].activeSelf); i++)
				Step(1);
			if (shown != null)
				shown();
			Step(120);
		}

		public static void Step(int frames)
		{
			// A quit request ends the loop early, even in the middle of a long step.
			for (int i = 0; i < frames && !Engine.quitRequested; i++)
			{
				Engine.Step();
				if (pace)
					Thread.Sleep(1000 / 60);
			}
		}

		/// <summary>
		/// Holds the button for exactly one frame; the stub reports GetButtonUp on the frame after
		/// the release, which is the first of the 30 frames Command steps next.
		/// </summary>
		static void Button(string name)
		{
			CrossPlatformInputManager.SetButtonDown(name);
			Step(1);
			CrossPlatformInputManager.SetButtonUp(name);
		}

		/// <summary>Runs one typed command and the frames after it; false once the game has quit.</summary>
		public static bool Command(string line)
		{
			// Split(' ', 2) keeps everything after the first space together, so "gm add 10" sends
			// the command "add 10".
			string[] words = line.Trim().Split(' ', 2);
			string arg = words.Length > 1 ? words[1] : "";
			int frames;
			switch (words[0])
			{
				case "w": Button("UP"); break;
				case "a": Button("LEFT"); break;
				case "s": Button("DOWN"); break;
				case "d": Button("RIGHT"); break;
				case "o": Button("OK"); break;
				case "c":
					Input.SetMouse(new Vector3(100, 100, 0), true);
					Step(1);
					Input.SetMouse(new Vector3(100, 100, 0), false);
					break;
				case "r": Input.PressKey(KeyCode.R); break;
				case "q": Input.PressKey(KeyCode.Q); break;
				case "gm":
					Scenes.network.SendMsg(new GmConsole_Req { command = arg }, RequestID.GM_CONSOLE);
					break;
				case "get":
					string[] get = arg.Split(' ', 2);
					// One handler per URL, replaced when the same URL is requested again; any text
					// after the URL is the second argument, otherwise null.
					HTTPGetMsg.instance.Handler[get[0]] = (ret, bytes) =>
						Console.WriteLine("get " + get[0] + ": " + (ret ? Encoding.UTF8.GetString(bytes) : "failed"));
					HTTPGetMsg.instance.HtttpRequest(get[0], get.Length > 1 ? get[1] : null);
					break;
				case "post":
					string[] post = arg.Split(' ', 2);
					// A missing or non-numeric number makes short.Parse throw, and nothing between
					// here and Main catches it.
					short cmd = short.Parse(post[0]);
					HTTPGetMsgPost.instance.Handler[cmd] = (ret, sid, bytes) =>
						Console.WriteLine("post " + cmd + ": " + (ret ? "sid " + sid + " " + Encoding.UTF8.GetString(bytes) : "failed"));
					HTTPGetMsgPost.instance.HtttpRequest(cmd, Encoding.UTF8.GetBytes(post.Length > 1 ? post[1] : ""));
					break;
				case "quit":
					Application.Quit();
					return false;
				case "":
					break;
				default:
					// A bare number such as "90" steps that many frames instead of the usual 30;
					// unknown words step none.
					if (int.TryParse(words[0], out frames))
					{
						Step(frames);
						return true;
					}
					Console.WriteLine("unknown command: " + line);
					return true;
			}
			// All other commands, an empty line included, are followed by 30 frames, half a second
			// when paced.
			Step(30);
			return !Engine.quitRequested;
		}

		/// <summary>The active views with their visible texts and icons, and the player's state.</summary>
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			if (PCVeiwManager.instance != null)
			{
				Transform logo = PCVeiwManager.instance.transform.Find("Logo");
				if (logo != null && logo.gameObject.activeSelf)
					sb.AppendLine("[Logo] alpha=" + logo.GetComponent<Image>().color.a.ToString("0.00"));
				foreach (KeyValuePair<string, GameObject> view in PCVeiwManager.instance.viewList)
				{
					if (!view.Value.activeInHierarchy)
						continue;
					sb.Append("[" + view.Key + "]");
					// Digit images are visited in hierarchy order and each sprite name's last
					// character is put in front: score1..score3 with sprites ending in 4, 0 and 7
					// give "704".
					string digits = "";
					int lives = 0;
					foreach (Text text in view.Value.GetComponentsInChildren<Text>())
						sb.Append(" " + text.transform.parent.name + "/" + text.name + "=" + text.text + (text.fontSize > 50 ? "*" : ""));
					foreach (Image image in view.Value.GetComponentsInChildren<Image>())
					{
						if (!image.enabled)
							continue;
						if (image.name.StartsWith("score") && image.sprite != null)
							digits = image.sprite.name.Substring(image.sprite.name.Length - 1) + digits;
						else if (image.name.StartsWith("life"))
							lives++;
						else if (image.name == "progressBar")
							sb.Append(" countdown=" + image.fillAmount.ToString("0.00"));
					}
					// Score and life icon counts are printed only when some score image has a
					// sprite.
					if (digits != "")
						sb.Append(" score=" + digits + " lifeIcons=" + lives);
					sb.AppendLine();
				}
			}
			Controller player = Controller.instance;
			if (player != null && player.animatorManager != null)
			{
				Vector3 p = player.transform.position;
				sb.AppendLine(string.Format("player x={0:0.0} y={1:0.0} z={2:0.0} lane={3} life={4} energy={5} state={6}",
					p.x, p.y, p.z, player.move_X, AllPlayerDataHandleScript.instance.playerLife, player.energy,
					player.animatorManager.animatorState));
			}
			return sb.ToString();
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = null;
			// Options are read in pairs, so a lone last word is ignored; --server needs host:port
			// and throws without a numeric port.
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--data")
					data = args[i + 1];
				else if (args[i] == "--server")
				{
					string[] hp = args[i + 1].Split(':');
					Scenes.server = hp[0];
					Scenes.port = int.Parse(hp[1]);
				}
				else if (args[i] == "--http")
					Scenes.http = args[i + 1];
			}
			// The callback prints the menu as soon as it shows; the next print follows Boot's
			// final 120 frames.
			Game.Boot(data, () => Console.Write(Game.Screen()));
			Console.Write(Game.Screen());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!Game.Command(line))
					break;
				Console.Write(Game.Screen());
			}
			// End of input without a quit command still quits the engine.
			if (!Engine.quitRequested)
				Application.Quit();
			return 0;
		}
	}
}
