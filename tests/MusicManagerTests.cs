/*
 * Drives TZ_MusicManager on its own: Host builds a manager with a fixed set of sound and music
 * clips, each test calls its static API, then inspects the AudioSources it made (found by the
 * "sound" tag) and its static pools. Time passes only through Engine.Step, so clip ends, fades and
 * destruction happen on the frames a test steps. Close settings are stored in the data directory
 * and read at Awake, which the first test shows by hosting again on the same directory. The fades
 * array serves two tests, one on the close setting and volume, one on which sources fade and
 * recover.
 */
using System;
using System.Linq;
using MusicManagera;
using UnityEngine;
using Xunit;

// TZ_MusicManager hosted as another program would host it (not the whole game).
public class MusicManagerTests
{
	// The manager's lists are static and outlive the scene, as in Unity: a host starting over drops the
	// dead sources (ClearPool) and the pending fade/owner records. audioList grows at every Awake and the
	// first clip of a name wins, so every setup adds the same clips.
	static void Host(string dataDir = null)
	{
		Engine.Reset();
		// A shared directory lets a later Host read the close settings saved by an earlier one;
		// null gets a new empty one.
		Application.persistentDataPath = dataDir ?? Boot.NewDataDir();
		TZ_MusicManager.ClearPool();
		TZ_MusicManager.fadeAndRecoverList.Clear();
		TZ_MusicManager.waitingDestoryObjList.Clear();
		// Only the in-memory flags are cleared; Awake may still set them from saved settings.
		TZ_MusicManager.IsSoundClose = TZ_MusicManager.IsMusicClose = false;
		Engine.RegisterPrefab("Audio/AudioObj", Example.Scenes.AudioObj);
		GameObject go = new GameObject("Music");
		// Inactive while its fields are filled, so Awake runs only at SetActive(true), after
		// audiosourceObj and the clip lists are set.
		go.SetActive(false);
		TZ_MusicManager m = go.AddComponent<TZ_MusicManager>();
		m.audiosourceObj = Resources.Load<GameObject>("Audio/AudioObj").GetComponent<AudioSource>();
		// beep is 22050 samples at 44100 Hz, half a second; the other clips are sixty seconds,
		// long enough not to end during a test.
		m.audioclips.Add(AudioClip.Create("beep", 22050, 1, 44100, false));
		m.audioclips.Add(AudioClip.Create("loop", 44100 * 60, 1, 44100, false));
		m.audioclips.Add(AudioClip.Create("hum", 44100 * 60, 1, 44100, false));
		m.musicaudioclips.Add(AudioClip.Create("tune", 44100 * 60, 1, 44100, false));
		m.musicaudioclips.Add(AudioClip.Create("jingle", 44100 * 60, 1, 44100, false));
		go.SetActive(true);
		TZ_MusicManager.GlobalSoundVolume = 1;
		TZ_MusicManager.GlobalMusicVolume = 1;
	}

	/// <summary>
	/// Every live AudioSource tagged "sound" whose clip has this name; music sources are found the
	/// same way, as the tune lookups show.
	/// </summary>
	static AudioSource[] Sources(string clip)
	{
		return GameObject.FindGameObjectsWithTag("sound").Select(g => g.GetComponent<AudioSource>())
			.Where(a => a.clip.name == clip).ToArray();
	}

	[Fact]
	public void Play_FollowsVolumesAndCloseSettings_KeptForTheNextStart()
	{
		string dir = Boot.NewDataDir();
		Host(dir);
		TZ_MusicManager.GlobalSoundVolume = 0.5f;
		TZ_MusicManager.Play("loop", true);
		AudioSource s = Sources("loop").Single();
		Assert.True(s.isPlaying);
		Assert.Equal(0.5f, s.volume);
		Assert.True(TZ_MusicManager.isPlaying("loop"));
		TZ_MusicManager.GlobalSoundVolume = 0.8f;
		// Sound volume follows GlobalSoundVolume even after the source exists; CloseSound mutes
		// it, and a second Play of the same looping clip adds no source.
		Assert.Equal(0.8f, s.volume);
		TZ_MusicManager.CloseSound();
		Assert.Equal(0f, s.volume);
		TZ_MusicManager.Play("loop", true);
		Assert.Single(Sources("loop"));

		TZ_MusicManager.GlobalMusicVolume = 0.6f;
		TZ_MusicManager.PlayMusic("tune", true);
		AudioSource m = Sources("tune").Single();
		Assert.Equal(0.6f, m.volume);
		// CloseMusic stops music rather than muting it, and music started while closed comes up at
		// volume 0.
		TZ_MusicManager.CloseMusic();
		Assert.False(m.isPlaying);
		TZ_MusicManager.PlayMusic("jingle", true);
		Assert.Equal(0f, Sources("jingle").Single().volume);
		// The other music forms heed it too: no resume, no fade-in, a silent new source.
		TZ_MusicManager.PlayMusic("tune", true, false);
		Assert.False(m.isPlaying);
		TZ_MusicManager.DestroyMusic("jingle");
		// The step lets the destroyed jingle go, so the next form finds no jingle already there.
		Engine.Step();
		TZ_MusicManager.PlayMusicFade("jingle", true);
		Engine.Step(60);
		Assert.Equal(0f, Sources("jingle").Single().volume);
		TZ_MusicManager.DestroyMusic("jingle");
		Engine.Step();
		TZ_MusicManager.PlayMusic("jingle", true, false);
		Assert.Equal(0f, Sources("jingle").Single().volume);

		// A new start reads the settings at Awake.
		Host(dir);
		// The flags saved by CloseSound and CloseMusic come back true; two-argument Play then
		// makes no source, while PlayMusic makes a silent one.
		Assert.True(TZ_MusicManager.IsSoundClose);
		Assert.True(TZ_MusicManager.IsMusicClose);
		TZ_MusicManager.Play("loop", true);
		Assert.Empty(Sources("loop"));
		TZ_MusicManager.PlayMusic("tune", true);
		m = Sources("tune").Single();
		Assert.Equal(0f, m.volume);
		TZ_MusicManager.CloseMusic();
		TZ_MusicManager.UnCloseMusic();
		// UnCloseMusic restarts the stopped source at the full volume set by Host.
		Assert.True(m.isPlaying);
		Assert.Equal(1f, m.volume);
		TZ_MusicManager.UnCloseSound();
		TZ_MusicManager.Play("loop", true);
		Assert.Single(Sources("loop"));

		// The UnClose calls were saved too, so the third start reads both flags false.
		Host(dir);
		Assert.False(TZ_MusicManager.IsSoundClose);
		Assert.False(TZ_MusicManager.IsMusicClose);
	}

	[Fact]
	public void PlayOnceEndsAfterItsClip_OwnerBoundStopsWithItsOwner()
	{
		Host();
		TZ_MusicManager.Play("beep", false);
		TZ_MusicManager.Play("loop", true);
		GameObject owner = new GameObject("owner");
		// Play with an owner binds this second loop to that GameObject.
		TZ_MusicManager.Play("loop", owner, true);
		// The half-second beep is still there after 27 frames and gone after 33, with its pool
		// entry, leaving the two loops.
		Engine.Step(27);
		Assert.Single(Sources("beep"));
		Assert.Equal(2, Sources("loop").Length);
		Engine.Step(6);
		Assert.Empty(Sources("beep"));
		Assert.False(TZ_MusicManager.isPlaying("beep"));
		Assert.Equal(2, TZ_MusicManager.playingAudioPool.Count);

		// Destroying the owner removes its bound source within two frames and clears the owner
		// record; the unbound loop keeps playing.
		UnityEngine.Object.Destroy(owner);
		Engine.Step(2);
		Assert.Single(Sources("loop"));
		Assert.Single(TZ_MusicManager.playingAudioPool);
		Assert.Empty(TZ_MusicManager.waitingDestoryObjList);
	}

	[Fact]
	public void PlaySequence_NoDuplicate_PlaySequenceTimes_Capped()
	{
		Host();
		TZ_MusicManager.PlaySequence("beep", false);
		// PlaySequence skips a clip already playing, so the second call adds nothing.
		TZ_MusicManager.PlaySequence("beep", false);
		Assert.Single(Sources("beep"));
		for (int i = 0; i < 3; i++)
			TZ_MusicManager.PlaySequenceTimes("loop", 2, true);
		Assert.Equal(2, Sources("loop").Length);
		Engine.Step(33);
		Assert.Empty(Sources("beep"));
		// Once beep has ended, PlaySequence starts it again.
		TZ_MusicManager.PlaySequence("beep", false);
		Assert.Single(Sources("beep"));
	}

	[Fact]
	public void Music_FadeInOnce_Destroy_KeptOnLoad_ClearPool_Resume()
	{
		Host();
		TZ_MusicManager.PlayMusicFade("tune", true);
		TZ_MusicManager.PlayMusicFade("tune", true);
		// Two fade calls and a ResumeMusic still give one source, starting at volume 0.
		TZ_MusicManager.ResumeMusic("tune");
		AudioSource m = Sources("tune").Single();
		Assert.Equal(0f, m.volume);
		Engine.Step(60);
		// After 60 frames the fade-in has reached about a tenth of full volume.
		Assert.InRange(m.volume, 0.09f, 0.11f);
		TZ_MusicManager.DestroyMusic("tune");
		Engine.Step();
		Assert.Empty(Sources("tune"));
		// DestroyMusic removes the source on the next step, and its pool entry with it.
		Assert.Empty(TZ_MusicManager.playingMusicPool);
		// ResumeMusic with nothing left to resume starts a new source.
		TZ_MusicManager.ResumeMusic("tune");
		Assert.Single(Sources("tune"));
		TZ_MusicManager.DestroyMusic("tune");

		// The destroy-on-load flag: true keeps the source through a scene load.
		Engine.RegisterScene("Next", () => { });
		TZ_MusicManager.Play("loop", true, true);
		TZ_MusicManager.Play("hum", true, false);
		TZ_MusicManager.PlayMusic("tune", true, true);
		TZ_MusicManager.PlayMusic("jingle", true, false);
		Engine.Step();
		Engine.LoadScene("Next");
		Assert.Single(Sources("loop"));
		Assert.Empty(Sources("hum"));
		Assert.Single(Sources("tune"));
		Assert.Empty(Sources("jingle"));
		Assert.Single(TZ_MusicManager.playingAudioPool);
		// Music sources leave no pool on their own: the dead one stays until ClearPool.
		Assert.Equal(2, TZ_MusicManager.playingMusicPool.Count);
		TZ_MusicManager.ClearPool();
		// ClearPool removes only the dead entry, leaving tune's.
		Assert.Single(TZ_MusicManager.playingMusicPool);
		TZ_MusicManager.PlayMusic("jingle", true, false);
		Assert.Single(Sources("jingle"));

		// The three-argument form resumes the one it already has.
		m = Sources("tune").Single();
		m.Pause();
		TZ_MusicManager.PlayMusic("tune", true, true);
		Assert.Same(m, Sources("tune").Single());
		Assert.True(m.isPlaying);
	}

	/// <summary>
	/// Eight forms, indexed 0 to 7 by the Fade theory: pairs of PlayFade, PlayFadeAll,
	/// PlayFadeAndRecover and PlayFadeAndRecoverAll, the odd index of each pair adding a fourth
	/// argument; each plays the half-second beep once.
	/// </summary>
	static readonly Action[] fades =
	{
		() => TZ_MusicManager.PlayFade("beep", "loop", false),
		() => TZ_MusicManager.PlayFade("beep", "loop", false, false),
		() => TZ_MusicManager.PlayFadeAll("beep", false),
		() => TZ_MusicManager.PlayFadeAll("beep", false, false),
		() => TZ_MusicManager.PlayFadeAndRecover("beep", "loop", false),
		() => TZ_MusicManager.PlayFadeAndRecover("beep", "loop", false, false),
		() => TZ_MusicManager.PlayFadeAndRecoverAll("beep", false),
		() => TZ_MusicManager.PlayFadeAndRecoverAll("beep", false, false),
	};

	// Every sound form but the two-argument Play, which plays nothing while sound is closed.
	static readonly Action[] forms = fades.Concat(new Action[]
	{
		() => TZ_MusicManager.Play("beep", false, false),
		() => TZ_MusicManager.Play("beep", new GameObject("owner"), false),
		() => TZ_MusicManager.PlaySequence("beep", false),
		() => TZ_MusicManager.PlaySequenceTimes("beep", 1, false),
	}).ToArray();

	[Fact]
	public void EverySoundFormFollowsTheCloseSettingAndTheGlobalVolume()
	{
		// Each form runs on a fresh Host with sound closed: its beep must start and stay silent as
		// the volume changes, take the global volume on UnCloseSound, and, after 33 frames when
		// beep has ended, start again at that volume.
		foreach (Action form in forms)
		{
			Host();
			TZ_MusicManager.CloseSound();
			TZ_MusicManager.GlobalSoundVolume = 0.5f;
			form();
			AudioSource s = Sources("beep").Single();
			Assert.Equal(0f, s.volume);
			TZ_MusicManager.GlobalSoundVolume = 0.7f;
			Assert.Equal(0f, s.volume);
			TZ_MusicManager.UnCloseSound();
			Assert.Equal(0.7f, s.volume);
			Engine.Step(33);
			form();
			Assert.Equal(0.7f, Sources("beep").Single().volume);
		}

		// A faded sound comes back up to the global volume, and not at all while sound is closed.
		Host();
		TZ_MusicManager.GlobalSoundVolume = 0.5f;
		TZ_MusicManager.Play("loop", true);
		AudioSource loop = Sources("loop").Single();
		TZ_MusicManager.PlayFadeAndRecover("beep", "loop", false);
		// 400 frames are enough for beep to end and the loop to recover to 0.5, within two decimal
		// places.
		Engine.Step(400);
		Assert.Equal(0.5f, loop.volume, 2);
		TZ_MusicManager.CloseSound();
		TZ_MusicManager.PlayFadeAndRecover("beep", "loop", false);
		Engine.Step(100);
		// With sound closed the loop was muted to 0 and recovery leaves it there.
		Assert.Equal(0f, loop.volume);
	}

	// "loop" is faded by every form, "hum" only by the All forms; the Recover forms bring them back
	// once the new (play-once) sound has ended.
	[Theory]
	[InlineData(0, false, false)]
	[InlineData(1, false, false)]
	[InlineData(2, true, false)]
	[InlineData(3, true, false)]
	[InlineData(4, false, true)]
	[InlineData(5, false, true)]
	[InlineData(6, true, true)]
	[InlineData(7, true, true)]
	public void Fade_FadesOthers_RecoverFormsBringThemBack(int form, bool all, bool recovers)
	{
		Host();
		TZ_MusicManager.Play("loop", true);
		TZ_MusicManager.Play("hum", true);
		AudioSource faded = Sources("loop").Single(), other = Sources("hum").Single();
		// loop and hum both play at full volume, and one step passes before the fade form runs.
		Engine.Step();
		fades[form]();
		Assert.Single(Sources("beep"));
		Engine.Step(32);
		Assert.Empty(Sources("beep"));
		float v = faded.volume;
		// When beep has ended, loop has dropped to roughly half, and hum matches it only for the
		// All forms.
		Assert.InRange(v, 0.4f, 0.6f);
		Assert.Equal(all ? v : 1f, other.volume, 4);
		Engine.Step(60);
		// Sixty more frames: the Recover forms raise loop above that level, the others take it to
		// zero; hum keeps following loop for the All forms and stays at 1 otherwise.
		if (recovers)
			Assert.True(faded.volume > v, "faded sound comes back: " + faded.volume);
		else
			Assert.True(faded.volume <= 0, "faded sound stays out: " + faded.volume);
		Assert.Equal(all ? faded.volume : 1f, other.volume, 4);
	}
}
