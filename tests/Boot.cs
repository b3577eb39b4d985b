using System;
using System.IO;
using UnityEngine;
using Example;
using Xunit;

// The game keeps its state in statics (as Unity scripts do), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the example's scenes on the Unity stand-in, stepping frames without real-time pace.</summary>
public static class Boot
{
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Boots into the main menu with a fresh (or the given) persistent data folder.</summary>
	public static string Game(string dataDir = null)
	{
		dataDir = dataDir ?? NewDataDir();
		Example.Game.pace = false;
		// A new process would start with these empty: the tables, the player data and the sound pools.
		((System.Collections.IDictionary)typeof(AllConfDataHandleScript).GetField("allConfDictionary",
			System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
		AllPlayerDataHandleScript.instance = null;
		MusicManagera.TZ_MusicManager.playingAudioPool.Clear();
		MusicManagera.TZ_MusicManager.playingMusicPool.Clear();
		Scenes.server = "127.0.0.1";
		Scenes.port = 1;
		Example.Game.Boot(dataDir);
		return dataDir;
	}
}
