/*
 * Plays sound effects and background music by cloning a template AudioSource for each request and
 * keeping the clones in static pools, so that later volume, mute, pause and fade calls can reach
 * them. Awake stores the scene instance and the template, copies the inspector clip lists into
 * static lookup lists and reads the mute flags from PlayerPrefs. Every static entry point forwards
 * to an instance method, so Awake must have run before the first call. Each instance method finds
 * a clip by exact name, writes clip and loop into the shared template, instantiates it, renames
 * the clone "AudioObj:" plus the id, sets flags on its TZ_AudioSourceObj component and its volume,
 * and adds it to playingAudioPool or playingMusicPool. The fade variants only set flags on pooled
 * components and record groups in fadeAndRecoverList or waitingDestoryObjList; nothing in this
 * class changes volumes over time.
 */
namespace MusicManagera
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 音频播放器
    /// </summary>
    public class TZ_MusicManager : MonoBehaviour
    {
        /// <summary>
        /// 是否暂停
        /// </summary>
        private static bool isPause = false;
        /// <summary>
        /// 是否关闭音效
        /// </summary>
        public static bool IsSoundClose = false;

        /// <summary>
        /// 是否关闭背景音乐
        /// </summary>
        public static bool IsMusicClose = false;

        /// <summary>
        /// Inspector list of effect clips, copied into the static audioList in Awake; the Play,
        /// PlaySequence and PlayFade families look clips up only there.
        /// </summary>
        public List<AudioClip> audioclips = new List<AudioClip>(); 
        /// <summary>
        /// Inspector list of music clips, copied into the static musicaudioList in Awake; only the
        /// PlayMusic family and PlayMusicFade search it.
        /// </summary>
        public List<AudioClip> musicaudioclips = new List<AudioClip>(); 

        /// <summary>
        /// 整个音频播放器的的音量
        /// </summary>
        private static float globalSoundVolume = 1;
        /// <summary>
        /// 整个背景音乐播放器的音量
        /// </summary>
        private static float globalMusicVolume = 1;
        /// <summary>
        /// 播放中的音效池
        /// </summary>
        public static List<AudioSource> playingAudioPool = new List<AudioSource>();
        /// <summary>
        /// 播放中的背景音乐池
        /// </summary>
        public static List<AudioSource> playingMusicPool = new List<AudioSource>();

        /// <summary>
        /// 音频播放器中播放渐强渐弱混合的队列
        /// </summary>
        public static List<FadeAndRecoverPool> fadeAndRecoverList = new List<FadeAndRecoverPool>();

        /// <summary>
        /// 音频等待归属物体销毁后自己再销毁；
        /// 如果归属物体已经销毁了，音频播放完再销毁
        /// </summary>
        public static List<WaitDestoryObjPool> waitingDestoryObjList = new List<WaitDestoryObjPool>();

        /// <summary>
        /// Template AudioSource assigned in the inspector. Every clone is made from it, and each
        /// clone must carry a TZ_AudioSourceObj component, because every play method calls
        /// GetComponent&lt;TZ_AudioSourceObj&gt;() on the clone without a null check.
        /// </summary>
        public AudioSource audiosourceObj;
        /// <summary>
        /// Static copy of the template so that static members can reach it. The play methods write
        /// clip and loop into this shared object before cloning, so it always holds the settings of
        /// the most recent request.
        /// </summary>
        private static AudioSource AudioSourceObj;

        /// <summary>
        /// 音效清单，先添加的音频添加播放时候优先添加
        /// </summary>
        private static List<AudioClip> audioList = new List<AudioClip>();

        /// <summary>
        /// 音乐清单，先添加的音频添加播放时候优先添加
        /// </summary>
        private static List<AudioClip> musicaudioList = new List<AudioClip>();

        /// <summary>
        /// Set in Awake. The static Play wrappers dereference it, so a call made before any manager
        /// has woken throws a NullReferenceException.
        /// </summary>
        public static TZ_MusicManager instance;

        /// <summary>
        /// Fills the shared static state. Awake runs before Start and before other objects' Start
        /// methods, so callers that play sounds from Start find the lists already filled.
        /// </summary>
        private void Awake()
        {
            // A later manager's Awake overwrites both this reference and the template, so the most
            // recently woken manager serves all static calls.
            instance = this;
            AudioSourceObj = audiosourceObj;
            // The static lists are never cleared here, so every Awake appends again. For example,
            // two managers with the same clips give two entries per name, and lookups stop at the
            // first one.
            for (int i = 0; i < audioclips.Count; i++)
                audioList.Add(audioclips[i]);

            for (int i = 0; i < musicaudioclips.Count; i++)
                musicaudioList.Add(musicaudioclips[i]);
            // Restores the mute flags before any play call can run, so sounds created right after
            // loading already respect the stored settings.
            LocalSoundSet();
        }

        private void Start()
        {
            // Keeps the manager alive across scene loads, so the static instance and template stay
            // valid after a scene change.
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// 本地音效记录设置
        /// </summary>
        static void LocalSoundSet()
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run both flags end up
            // false and everything is audible. Any stored value other than 0 counts as closed.
            if (PlayerPrefs.GetInt("MusicClose") == 0)
                IsMusicClose = false;
            else
                IsMusicClose = true;

            if (PlayerPrefs.GetInt("SoundClose") == 0)
                IsSoundClose = false;
            else
                IsSoundClose = true;
        }

        /// <summary>
        /// 清空音效池
        /// </summary>
        public static void ClearPool()
        {
            // Drops pool entries whose objects were destroyed; Unity's overloaded == reports a
            // destroyed component as null. Destroyed entries stay in the pools until this runs.
            for (int i = playingAudioPool.Count - 1; i >= 0; i--)
            {
                if (playingAudioPool[i] == null)
                    playingAudioPool.RemoveAt(i);
            }

            for (int i = playingMusicPool.Count - 1; i >= 0; i--)
            {
                if (playingMusicPool[i] == null)
                    playingMusicPool.RemoveAt(i);
            }
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="soundID">音效名称</param>
        /// <param name="loop">是否循环</param>
        public static void Play(string soundID, bool loop)
        {
            // Static entry point; the instance method does the work, so this overload needs
            // instance to be set.
            instance.Play_(soundID, loop);
        }

        void Play_(string soundID, bool loop)
        {
            // In this overload a closed sound setting means no object is created at all. The other
            // effect overloads still create the clone and give it volume 0.
            if (IsSoundClose)
                return;
            // While isPause is set, no effect or music is created by this or any overload that
            // checks it; the two-argument PlayMusic and PlayMusicFade do not check it.
            if (!isPause)
            {
                // Linear search by exact clip name; the first match wins. When no clip matches,
                // the template keeps the clip set by the previous request and the clone is made
                // with that clip.
                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == soundID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                // Loop is written onto the template rather than the clone, so it carries over to
                // the next clone until another request overwrites it.
                AudioSourceObj.loop = loop;
                // Instantiate on a component clones its whole GameObject and returns the
                // AudioSource on the copy, which brings along the clip and loop just set.
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + soundID;
                // isPlayOnece is always the inverse of loop, for example loop false sets it to
                // true.
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                // Uses the current global effect volume; a later change through GlobalSoundVolume
                // updates this clone while it is still in the pool.
                temp.GetComponent<AudioSource>().volume = globalSoundVolume;
                playingAudioPool.Add(temp);
            }
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="soundID">音效名称</param>
        /// <param name="loop">是否循环</param>
        public static void PlayMusic(string soundID, bool loop)
        {
            // Static entry point for music without the scene-load flag; forwards to the instance
            // method.
            instance.PlayMusic_(soundID, loop);
        }

        void PlayMusic_(string soundID, bool loop)
        {
            // Searches the music list only, so an effect name passed here finds nothing and the
            // template keeps the previous clip.
            for (int i = 0; i < musicaudioList.Count; i++)
            {
                if (musicaudioList[i].name == soundID)
                {
                    AudioSourceObj.clip = musicaudioList[i];
                    break;
                }
            }

            AudioSourceObj.loop = loop;
            AudioSource temp = Instantiate(AudioSourceObj);
            temp.gameObject.name = "AudioObj:" + soundID;
            temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
            // A closed music setting still creates and pools the clone, but at volume 0, so
            // UnCloseMusic can later raise it to the music volume.
            if (IsMusicClose)
                temp.GetComponent<AudioSource>().volume = 0;
            else
                temp.GetComponent<AudioSource>().volume = globalMusicVolume;
            playingMusicPool.Add(temp);
        }

        /// <summary>
        /// 播放背景音乐：自动添加音乐进度渐显效果
        /// </summary>
        /// <param name="soundID">音乐名称</param>
        /// <param name="loop">是否循环</param>
        public static void PlayMusicFade(string soundID, bool loop)
        {
            instance.PlayMusicFade_(soundID, loop);
        }

        void PlayMusicFade_(string soundID, bool loop)
        {
            // Skips the request when any pooled music object's name contains soundID. Names are
            // "AudioObj:" plus the id, so for example asking for "Boss" returns early while
            // "AudioObj:Boss2" is in the pool.
            for (int i = 0; i < playingMusicPool.Count; i++)
            {
                if (playingMusicPool[i].name.Contains(soundID))
                    return;
            }

            for (int i = 0; i < musicaudioList.Count; i++)
            {
                if (musicaudioList[i].name == soundID)
                {
                    AudioSourceObj.clip = musicaudioList[i];
                    break;
                }
            }

            AudioSourceObj.loop = loop;
            AudioSource temp = Instantiate(AudioSourceObj);
            temp.gameObject.name = "AudioObj:" + soundID;
            temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
            if (IsMusicClose)
                temp.GetComponent<AudioSource>().volume = 0;
            else
                temp.GetComponent<AudioSource>().volume = globalMusicVolume;
            // OpenRecover is called after the volume is set and before the clone is pooled.
            temp.GetComponent<TZ_AudioSourceObj>().OpenRecover();
            playingMusicPool.Add(temp);
        }

        /// <summary>
        /// 销毁背景音乐
        /// </summary>
        /// <param name="name">音乐名称</param>
        public static void DestroyMusic(string name)
        {
            // Returns early on an empty pool; the loop below would also find nothing in that case.
            if (playingMusicPool.Count == 0)
                return;

            for (int i = 0; i < playingMusicPool.Count; i++)
            {
                // The match is by substring of the object name, as in PlayMusicFade, and only the
                // first matching entry is handled.
                if (playingMusicPool[i].name.Contains(name))
                {
                    // Destroy takes effect at the end of the frame, but the entry is removed from
                    // the pool now, so later lookups in this frame no longer see it.
                    Destroy(playingMusicPool[i].gameObject);
                    playingMusicPool.RemoveAt(i);
                    // Returns after the first match. Two copies of the same music need two calls.
                    return;
                }
            }
        }

        /// <summary>
        /// 恢复暂停的音乐
        /// </summary>
        /// <param name="name">音乐名称</param>
        public static void ResumeMusic(string name)
        {
            // Forces looping on and reuses PlayMusicFade, so a new fading-in source is created
            // only when no pooled music object's name contains the given name.
            PlayMusicFade(name, true);
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="soundID">音效名称</param>
        /// <param name="loop">是否循环</param>
        /// <param name="destoryonloadsence">是否在加载下一场景时销毁</param>
        public static void Play(string soundID, bool loop, bool destoryonloadsence)
        {
            instance.Play_(soundID, loop, destoryonloadsence);
        }
        /// <summary>
        /// Unlike the two-argument Play, this overload ignores IsSoundClose when deciding whether
        /// to play; it still creates and pools the clone, muted.
        /// </summary>
        void Play_(string soundID, bool loop, bool destoryonloadsence)
        {
            if (!isPause)
            {
                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == soundID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + soundID;
                // Only the overloads that take destoryonloadsence set isDesLoadSence; the others
                // leave the value that was cloned from the template.
                temp.GetComponent<TZ_AudioSourceObj>().isDesLoadSence = destoryonloadsence;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                // A closed sound setting gives a silent clone instead of skipping it, so
                // UnCloseSound can restore its volume later.
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                playingAudioPool.Add(temp);
            }
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="soundID">音乐名称</param>
        /// <param name="loop">是否循环</param>
        /// <param name="destoryonloadsence">是否在加载下一场景时销毁</param>
        public static void PlayMusic(string soundID, bool loop, bool destoryonloadsence)
        {
            instance.PlayMusic_(soundID, loop, destoryonloadsence);
        }
        void PlayMusic_(string soundID, bool loop, bool destoryonloadsence)
        {
            if (!isPause)
            {
                // Before creating anything, this overload looks for an existing pooled music
                // object whose name contains soundID and, if found, calls Play on it and returns.
                // loop and destoryonloadsence are ignored in that case.
                for (int i = 0; i < playingMusicPool.Count; i++)
                {
                    if (playingMusicPool[i].name.Contains(soundID))
                    {
                        // With music closed, the existing source is left untouched but the method
                        // still returns, so no second copy is made.
                        if (!IsMusicClose)
                            playingMusicPool[i].Play();
                        return;
                    }
                }

                for (int i = 0; i < musicaudioList.Count; i++)
                {
                    if (musicaudioList[i].name == soundID)
                    {
                        AudioSourceObj.clip = musicaudioList[i];
                        break;
                    }
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + soundID;
                temp.GetComponent<TZ_AudioSourceObj>().isDesLoadSence = destoryonloadsence;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                // New clones follow the closed flag: volume 0 when music is closed, otherwise the
                // global music volume.
                temp.GetComponent<AudioSource>().volume = IsMusicClose ? 0 : globalMusicVolume;
                playingMusicPool.Add(temp);
            }
        }


        /// <summary>
        /// 播放音效，音效随指定物体销毁
        /// </summary>
        /// <param name="soundID">音效名称</param>
        /// <param name="destorygameobj">音效归属的物体</param>
        /// <param name="loop">是否循环</param>
        public static void Play(string soundID, GameObject destorygameobj, bool loop)
        {
            instance.Play_(soundID, destorygameobj, loop);
        }

        /// <summary>
        /// Plays an effect tied to an owner object. The owner gets a TZ_WaitingDetoryAudioObj
        /// component, and the pair is recorded in waitingDestoryObjList.
        /// </summary>
        void Play_(string soundID, GameObject destorygameobj, bool loop)
        {
            if (!isPause)
            {
                // The record is created before the clone, and its fields are filled only after the
                // clone has been pooled.
                WaitDestoryObjPool tempObjpool = new WaitDestoryObjPool();
                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == soundID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + soundID;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                playingAudioPool.Add(temp);

                // A new component is added on every call, even when the owner already has one, so
                // several sounds on one owner give several components. A null owner throws here,
                // after the clone has already been created and pooled.
                destorygameobj.AddComponent<TZ_WaitingDetoryAudioObj>();
                tempObjpool.destoryAudio = temp;
                tempObjpool.destoryObj = destorygameobj;
                // Entries appended here are not removed anywhere in this class.
                waitingDestoryObjList.Add(tempObjpool);
            }
        }

        /// <summary>
        /// 判断是否在播放相同的音频
        /// 如果有，新音频不播放
        /// </summary>
        /// <param name="soundID">音效名称</param>
        /// <param name="loop">是否循环</param>
        public static void PlaySequence(string soundID, bool loop)
        {
            instance.PlaySequence_(soundID, loop);
        }

        void PlaySequence_(string soundID, bool loop)
        {
            if (!isPause)
            {
                bool isPlayingSameAudio = false;
                // Any pooled effect with the same clip name blocks the request, looping or not.
                // The check reads clip.name on each entry, so every pooled entry needs a clip.
                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    if (playingAudioPool[i].clip.name == soundID)
                    {
                        isPlayingSameAudio = true;
                        break;
                    }
                }

                // Only a request with no matching pooled effect goes on to the usual lookup, clone
                // and pool steps.
                if (!isPlayingSameAudio)
                {
                    for (int i = 0; i < audioList.Count; i++)
                    {
                        if (audioList[i].name == soundID)
                        {
                            AudioSourceObj.clip = audioList[i];
                            break;
                        }
                    }

                    AudioSourceObj.loop = loop;
                    AudioSource temp = Instantiate(AudioSourceObj);
                    temp.gameObject.name = "AudioObj:" + soundID;
                    temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                    temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                    playingAudioPool.Add(temp);
                }
            }
        }

        /// <summary>
        /// 统计正在播放的相同音频数量
        /// 达到叠加次数时，新音频不播放
        /// </summary>
        /// <param name="soundID">音效名称</param>
        /// <param name="superpositiontimes">最多叠加播放的次数</param>
        /// <param name="loop">是否循环</param>
        public static void PlaySequenceTimes(string soundID, int superpositiontimes, bool loop)
        {
            instance.PlaySequenceTimes_(soundID, superpositiontimes, loop);
        }

        void PlaySequenceTimes_(string soundID, int superpositiontimes, bool loop)
        {
            if (!isPause)
            {
                int count = 0;
                // Counts every pooled effect whose clip name equals soundID, whether looping or
                // not.
                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    if (playingAudioPool[i].clip.name == soundID)
                    {
                        count += 1;
                    }
                }

                // The new effect plays only while the count is below the limit. For example, with
                // a limit of 3 and three matches the count is 3, so nothing plays; with a limit of
                // 0 or less nothing ever plays.
                if (count < superpositiontimes)
                {
                    for (int i = 0; i < audioList.Count; i++)
                    {
                        if (audioList[i].name == soundID)
                        {
                            AudioSourceObj.clip = audioList[i];
                            break;
                        }
                    }

                    AudioSourceObj.loop = loop;
                    AudioSource temp = Instantiate(AudioSourceObj);
                    temp.gameObject.name = "AudioObj:" + soundID;
                    temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                    temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                    playingAudioPool.Add(temp);
                }
            }
        }

        /// <summary>
        /// 播放新音乐，将当前播放的某个音乐淡出
        /// </summary>
        /// <param name="appearaudioID">新音乐名称</param>
        /// <param name="fadeaudioID">淡出的音乐名称</param>
        /// <param name="loop">是否循环</param>
        public static void PlayFade(string appearaudioID, string fadeaudioID, bool loop)
        {
            instance.PlayFade_(appearaudioID, fadeaudioID, loop);
        }

        void PlayFade_(string appearaudioID, string fadeaudioID, bool loop)
        {
            if (!isPause)
            {
                // The clip for the new effect is chosen first, but the template is cloned only
                // after the fade flags are set below.
                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == appearaudioID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                // Marks every pooled effect whose clip name equals fadeaudioID, not just the first
                // one.
                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    if (playingAudioPool[i].clip.name == fadeaudioID)
                    {
                        playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeFade = true;
                    }
                }

                // The clone is created and pooled after the marking loop, so the new effect is
                // never marked to fade, even when appearaudioID equals fadeaudioID.
                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + appearaudioID;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                playingAudioPool.Add(temp);
            }
        }

        /// <summary>
        /// 播放新音乐，将当前播放的某个音乐淡出
        /// </summary>
        /// <param name="appearaudioID">新音乐名称</param>
        /// <param name="fadeaudioID">淡出的音乐名称</param>
        /// <param name="loop">是否循环</param>
        /// <param name="destoryonloadsence">是否在加载下一场景时销毁</param>
        public static void PlayFade(string appearaudioID, string fadeaudioID, bool loop, bool destoryonloadsence)
        {
            instance.PlayFade_(appearaudioID, fadeaudioID, loop, destoryonloadsence);
        }
        /// <summary>
        /// Same as the three-argument PlayFade, except that it also sets isDesLoadSence on the new
        /// clone.
        /// </summary>
        void PlayFade_(string appearaudioID, string fadeaudioID, bool loop, bool destoryonloadsence)
        {
            if (!isPause)
            {
                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == appearaudioID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    if (playingAudioPool[i].clip.name == fadeaudioID)
                    {
                        playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeFade = true;
                    }
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + appearaudioID;
                temp.GetComponent<TZ_AudioSourceObj>().isDesLoadSence = destoryonloadsence;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                playingAudioPool.Add(temp);
            }
        }

        /// <summary>
        /// 播放新音乐，将当前播放的所有音效淡出
        /// </summary>
        /// <param name="appearaudioID">新音乐名称</param>
        /// <param name="loop">是否循环</param>
        public static void PlayFadeAll(string appearaudioID, bool loop)
        {
            instance.PlayFadeAll_(appearaudioID, loop);
        }

        void PlayFadeAll_(string appearaudioID, bool loop)
        {
            if (!isPause)
            {
                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == appearaudioID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                // Marks every pooled effect to fade. playingMusicPool is not touched, so music
                // keeps its volume.
                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeFade = true;
                }

                // The clone is added after the marking loop, so the effect that triggered the fade
                // is the only pooled effect left unmarked.
                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + appearaudioID;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                playingAudioPool.Add(temp);
            }
        }

        /// <summary>
        /// 播放新音乐，将当前播放的所有音效淡出
        /// </summary>
        /// <param name="appearaudioID">新音乐名称</param>
        /// <param name="loop">是否循环</param>
        /// <param name="destoryonloadsence">是否在加载下一场景时销毁</param>
        public static void PlayFadeAll(string appearaudioID, bool loop, bool destoryonloadsence)
        {
            instance.PlayFadeAll_(appearaudioID, loop, destoryonloadsence);
        }
        void PlayFadeAll_(string appearaudioID, bool loop, bool destoryonloadsence)
        {
            if (!isPause)
            {
                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == appearaudioID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                // Same marking as the two-argument PlayFadeAll; only effects in playingAudioPool
                // are flagged.
                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeFade = true;
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + appearaudioID;
                temp.GetComponent<TZ_AudioSourceObj>().isDesLoadSence = destoryonloadsence;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                playingAudioPool.Add(temp);
            }
        }

        /// <summary>
        /// 播放新音乐，将当前播放的某个音乐淡出，播放结束之后，淡入音乐
        /// </summary>
        /// <param name="appearaudioID">新音乐名称</param>
        /// <param name="fadeaudioID">淡出的音乐名称</param>
        /// <param name="loop">是否循环</param>
        public static void PlayFadeAndRecover(string appearaudioID, string fadeaudioID, bool loop)
        {
            instance.PlayFadeAndRecover_(appearaudioID, fadeaudioID, loop);
        }

        void PlayFadeAndRecover_(string appearaudioID, string fadeaudioID, bool loop)
        {
            if (!isPause)
            {
                // Groups the effects that fade out with the one new effect that plays, so they can
                // be matched up later through fadeAndRecoverList.
                FadeAndRecoverPool recoverpool = new FadeAndRecoverPool();

                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == appearaudioID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                // Each matching effect is set to fade with isVolumeRecover cleared and
                // isFadeAndRecover set, and it joins the group's recoveAudioPool. Clearing
                // isVolumeRecover cancels a recovery still set from an earlier group.
                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    if (playingAudioPool[i].clip.name == fadeaudioID)
                    {
                        playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeFade = true;
                        playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeRecover = false;
                        playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isFadeAndRecover = true;
                        recoverpool.recoveAudioPool.Add(playingAudioPool[i]);
                    }
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + appearaudioID;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                // The new effect is also flagged isFadeAndRecover but is not put in
                // recoveAudioPool; it is kept separately as the group's playAudioPool.
                temp.GetComponent<TZ_AudioSourceObj>().isFadeAndRecover = true;
                playingAudioPool.Add(temp);

                // The group is recorded only after the clone exists. If nothing matched
                // fadeaudioID, the group is still added, with an empty recoveAudioPool.
                recoverpool.playAudioPool = temp;
                fadeAndRecoverList.Add(recoverpool);
            }
        }

        /// <summary>
        /// 播放新音乐，将当前播放的某个音乐淡出，播放结束之后，淡入音乐
        /// </summary>
        /// <param name="appearaudioID">新音乐名称</param>
        /// <param name="fadeaudioID">淡出的音乐名称</param>
        /// <param name="loop">是否循环</param>
        /// <param name="destoryonloadsence">是否在加载下一场景时销毁</param>
        public static void PlayFadeAndRecover(string appearaudioID, string fadeaudioID, bool loop, bool destoryonloadsence)
        {
            instance.PlayFadeAndRecover_(appearaudioID, fadeaudioID, loop, destoryonloadsence);
        }

        /// <summary>
        /// Same steps as the three-argument PlayFadeAndRecover, with isDesLoadSence also set on the
        /// new clone before it is pooled.
        /// </summary>
        void PlayFadeAndRecover_(string appearaudioID, string fadeaudioID, bool loop, bool destoryonloadsence)
        {
            if (!isPause)
            {
                FadeAndRecoverPool recoverpool = new FadeAndRecoverPool();

                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == appearaudioID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    if (playingAudioPool[i].clip.name == fadeaudioID)
                    {
                        playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeFade = true;
                        playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeRecover = false;
                        playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isFadeAndRecover = true;
                        recoverpool.recoveAudioPool.Add(playingAudioPool[i]);
                    }
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + appearaudioID;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                temp.GetComponent<TZ_AudioSourceObj>().isDesLoadSence = destoryonloadsence;
                temp.GetComponent<TZ_AudioSourceObj>().isFadeAndRecover = true;
                playingAudioPool.Add(temp);

                recoverpool.playAudioPool = temp;
                fadeAndRecoverList.Add(recoverpool);
            }
        }

        /// <summary>
        /// 播放新音乐，将当前播放的所有音效淡出，播放结束之后，淡入音效
        /// </summary>
        /// <param name="appearaudioID">新音乐名称</param>
        /// <param name="loop">是否循环</param>
        public static void PlayFadeAndRecoverAll(string appearaudioID, bool loop)
        {
            instance.PlayFadeAndRecoverAll_(appearaudioID, loop);
        }

        void PlayFadeAndRecoverAll_(string appearaudioID, bool loop)
        {
            if (!isPause)
            {
                // Like PlayFadeAndRecover, but every pooled effect joins the group instead of only
                // those with one clip name.
                FadeAndRecoverPool recoverpool = new FadeAndRecoverPool();

                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == appearaudioID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                // The loop runs before the new clone is added, so the group holds exactly the
                // effects that were pooled before this call, and the new effect is not among them.
                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeFade = true;
                    playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeRecover = false;
                    playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isFadeAndRecover = true;
                    recoverpool.recoveAudioPool.Add(playingAudioPool[i]);
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + appearaudioID;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                temp.GetComponent<TZ_AudioSourceObj>().isFadeAndRecover = true;
                playingAudioPool.Add(temp);

                recoverpool.playAudioPool = temp;
                // Each call adds its own group, so an effect already in an earlier group can be
                // listed again in a later one.
                fadeAndRecoverList.Add(recoverpool);
            }
        }

        /// <summary>
        /// 播放新音乐，将当前播放的所有音效淡出，播放结束之后，淡入音效
        /// </summary>
        /// <param name="appearaudioID">新音乐名称</param>
        /// <param name="loop">是否循环</param>
        /// <param name="destoryonloadsence">是否在加载下一场景时销毁</param>
        public static void PlayFadeAndRecoverAll(string appearaudioID, bool loop, bool destoryonloadsence)
        {
            instance.PlayFadeAndRecoverAll_(appearaudioID, loop, destoryonloadsence);
        }

        /// <summary>
        /// Same as the two-argument PlayFadeAndRecoverAll, with isDesLoadSence also set on the new
        /// clone.
        /// </summary>
        void PlayFadeAndRecoverAll_(string appearaudioID, bool loop, bool destoryonloadsence)
        {
            if (!isPause)
            {
                FadeAndRecoverPool recoverpool = new FadeAndRecoverPool();

                for (int i = 0; i < audioList.Count; i++)
                {
                    if (audioList[i].name == appearaudioID)
                    {
                        AudioSourceObj.clip = audioList[i];
                        break;
                    }
                }

                for (int i = 0; i < playingAudioPool.Count; i++)
                {
                    playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeFade = true;
                    playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isVolumeRecover = false;
                    playingAudioPool[i].GetComponent<TZ_AudioSourceObj>().isFadeAndRecover = true;
                    recoverpool.recoveAudioPool.Add(playingAudioPool[i]);
                }

                AudioSourceObj.loop = loop;
                AudioSource temp = Instantiate(AudioSourceObj);
                temp.gameObject.name = "AudioObj:" + appearaudioID;
                temp.GetComponent<TZ_AudioSourceObj>().isPlayOnece = !loop;
                temp.GetComponent<AudioSource>().volume = IsSoundClose ? 0 : globalSoundVolume;
                temp.GetComponent<TZ_AudioSourceObj>().isDesLoadSence = destoryonloadsence;
                temp.GetComponent<TZ_AudioSourceObj>().isFadeAndRecover = true;
                playingAudioPool.Add(temp);

                recoverpool.playAudioPool = temp;
                fadeAndRecoverList.Add(recoverpool);
            }
        }

        /// <summary>
        /// 判断某个音频是否在播放
        /// </summary>
        /// <param name="soundID">音频名称</param>
        /// <returns>是否在播放</returns>
        public static bool isPlaying(string soundID)
        {
            // Searches the scene by the "sound" tag rather than the pools, so only objects that
            // carry this tag are seen.
            GameObject[] soundObjs = GameObject.FindGameObjectsWithTag("sound");
            // The array is filled as the loop goes and is only read within the same pass.
            AudioSource[] soundAudiosource = new AudioSource[soundObjs.Length];

            for (int i = 0; i < soundObjs.Length; i++)
            {
                soundAudiosource[i] = soundObjs[i].GetComponent<AudioSource>();
                // Compares clip names exactly and then checks the live isPlaying state. A matching
                // source that is paused or has finished does not count.
                if (soundAudiosource[i].clip.name == soundID)
                {
                    if (soundAudiosource[i].isPlaying)
                    {
                        return true;
                    }
                }
            }
            // Reached when no tagged object exists or none with that clip is playing.
            return false;
        }

        /// <summary>
        /// 设置音效全局音量
        /// </summary>
        public static float GlobalSoundVolume
        {
            get { return globalSoundVolume; }
            set
            {
                // Stores the value for future clones and then pushes it to every pooled effect.
                globalSoundVolume = value;
                // Pooled effects stay at 0 while sounds are closed, so changing the level does not
                // unmute them.
                for (int i = 0; i < playingAudioPool.Count; i++)
                    playingAudioPool[i].volume = IsSoundClose ? 0 : globalSoundVolume;
            }
        }

        /// <summary>
        /// 设置背景音乐全局音量
        /// </summary>
        public static float GlobalMusicVolume
        {
            get { return globalMusicVolume; }
            set
            {
                globalMusicVolume = value;
                // Writes the new level to every pooled music source without consulting
                // IsMusicClose; CloseMusic silences music by pausing it rather than by volume.
                for (int i = 0; i < playingMusicPool.Count; i++)
                    playingMusicPool[i].volume = globalMusicVolume;
            }
        }


        /// <summary>
        /// 关闭音效
        /// </summary>
        public static void CloseSound()
        {
            // Mutes by volume only: pooled effects keep playing silently, so UnCloseSound brings
            // them back at their current playback position.
            for (int i = 0; i < playingAudioPool.Count; i++)
            {
                playingAudioPool[i].volume = 0;
            }
            IsSoundClose = true;
            // Persists the setting under the key that LocalSoundSet reads, so the next Awake
            // starts with sounds closed.
            PlayerPrefs.SetInt("SoundClose",1);
        }

        /// <summary>
        /// 打开音效
        /// </summary>
        public static void UnCloseSound()
        {
            // Every pooled effect is set to the global effect volume, including effects that were
            // quiet before the close for other reasons.
            for (int i = 0; i < playingAudioPool.Count; i++)
            {
                playingAudioPool[i].volume = globalSoundVolume;
            }
            IsSoundClose = false;
            PlayerPrefs.SetInt("SoundClose", 0);
        }

        /// <summary>
        /// 关闭背景音乐
        /// </summary>
        public static void CloseMusic()
        {
            // Music is paused rather than muted, unlike CloseSound. The flag also makes new music
            // clones start at volume 0.
            for (int i = 0; i < playingMusicPool.Count; i++)
            {
                playingMusicPool[i].Pause();
            }
            IsMusicClose = true;
            PlayerPrefs.SetInt("MusicClose", 1);
        }

        /// <summary>
        /// 打开音乐
        /// </summary>
        public static void UnCloseMusic()
        {
            // Calls Play and then restores the volume on each pooled music source, undoing both
            // the pause from CloseMusic and the zero volume given to clones created while music
            // was closed.
            for (int i = 0; i < playingMusicPool.Count; i++)
            {
                playingMusicPool[i].Play();
                playingMusicPool[i].volume = globalMusicVolume;
            }
            IsMusicClose = false;
            // Stores 0 so that LocalSoundSet reads music as open on the next Awake; a missing key
            // reads the same way.
            PlayerPrefs.SetInt("MusicClose", 0);
        }
    }
}
