/*
 * Lifetime and volume behaviour for one spawned audio source object. Update runs three checks in
 * order: destroy once the clip's length has passed in real time, lower the volume while fading,
 * and raise it toward a global target while recovering. OnDisable also runs when the object is
 * destroyed, so the play-once path always unregisters the source from the manager's shared static
 * lists. For a fade-and-recover source, disabling it also switches the sources that were faded for
 * it from fading to recovering.
 */
using UnityEngine;
using MusicManagera;

public class TZ_AudioSourceObj : MonoBehaviour {

    public bool isDesLoadSence = false;//加载场景时是否存在 true为存在

    public bool isPlayOnece = true;//播放一次就销毁

    public bool isVolumeFade = false;//渐出

    public bool isVolumeRecover = false;//渐入

    public bool isFadeAndRecover = false;//渐入渐出

    private float playstarttime = 0;//开始播放的时间

    private void Awake() {

        // Real time is unaffected by Time.timeScale, so pausing the game by time scale does not
        // lengthen the play-once timer.
        playstarttime = Time.realtimeSinceStartup;

    }

    // Use this for initialization
    void Start () {

        // With the flag set, the object survives scene loads instead of being destroyed with the
        // scene.
        if (isDesLoadSence) DontDestroyOnLoad(gameObject); 

    }

    void OnDisable()
    {

        // Unregistering comes first, so the object is no longer listed as playing by the time
        // faded sources are restored.
        RemoveplayingAudioPool();

        RecoverFadedAudio();

    }
	
	// Update is called once per frame
	void Update () {

        //播放一次
        PlayOnece();

        //音量平滑减小
        VolumeFade();

        //音量平滑增大
        VolumeRecover();

    }

    //播放一次
    private void PlayOnece()
    {

        if (isPlayOnece)
        {

            // Example: a 3.5 s clip started at 10.0 s is destroyed on the first frame at or after
            // 13.5 s, whether or not the source is actually playing.
            if(Time.realtimeSinceStartup - playstarttime >= GetComponent<AudioSource>().clip.length)
            {

                Destroy(gameObject);

            }

        }

    }

    //音频播放源从列池中移除
    private void RemoveplayingAudioPool()
    {

        for (int listIndex = 0; listIndex < TZ_MusicManager.playingAudioPool.Count; listIndex++)
        {

            // Objects are matched by instance ID, and the break removes only the first match.
            if (TZ_MusicManager.playingAudioPool[listIndex].gameObject.GetInstanceID() == gameObject.GetInstanceID())
            {

                TZ_MusicManager.playingAudioPool.RemoveAt(listIndex);

                break;

            }

        }

    }

    //渐小
    private void VolumeFade()
    {

        // The volume drops by one unit per second, so full volume 1 reaches silence in about one
        // second.
        if (isVolumeFade && GetComponent<AudioSource>().volume > 0)
            GetComponent<AudioSource>().volume -= Time.deltaTime;

    }

    //渐入
    private void VolumeRecover()
    {

        if (isVolumeRecover)
        {

            // Back up to the global volume of its kind, or none while that kind is closed.
            float volume = TZ_MusicManager.playingMusicPool.Contains(GetComponent<AudioSource>())
                ? (TZ_MusicManager.IsMusicClose ? 0 : TZ_MusicManager.GlobalMusicVolume)
                : (TZ_MusicManager.IsSoundClose ? 0 : TZ_MusicManager.GlobalSoundVolume);
            // At 0.1 per second, rising from 0 to a target of 0.5 takes about five seconds.
            if (GetComponent<AudioSource>().volume < volume)
                GetComponent<AudioSource>().volume += 0.1f * Time.deltaTime;
            // The flag is cleared once the target is reached, so later changes to the global
            // volume are not followed.
            if (GetComponent<AudioSource>().volume >= volume)
                isVolumeRecover = false;

        }

    }

    //渐入
    public void OpenRecover()
    {

        isVolumeRecover = true;
        // Recovery always starts from silence.
        GetComponent<AudioSource>().volume = 0;

    }

    //将因为播放此音频而渐小的音频源渐入
    private void RecoverFadedAudio()
    {

        if (isFadeAndRecover)
        {

            // Each entry first has this object removed from its faded list, so a later restore
            // never reaches a destroyed source.
            for (int recoverIndex = 0; recoverIndex < TZ_MusicManager.fadeAndRecoverList.Count; recoverIndex++)
            {

                for (int recoverObjIndex = 0; recoverObjIndex < TZ_MusicManager.fadeAndRecoverList[recoverIndex].recoveAudioPool.Count; recoverObjIndex++)
                {

                    if (gameObject.GetInstanceID() ==
                        TZ_MusicManager.fadeAndRecoverList[recoverIndex].recoveAudioPool[recoverObjIndex].gameObject.GetInstanceID())
                    {

                        TZ_MusicManager.fadeAndRecoverList[recoverIndex].recoveAudioPool.RemoveAt(recoverObjIndex);

                        break;

                    }

                }

                // Only the first entry whose playing source is this object is handled, because the
                // entry is removed and the loop then stops.
                if (TZ_MusicManager.fadeAndRecoverList[recoverIndex].playAudioPool.gameObject.GetInstanceID() ==
                    gameObject.GetInstanceID())
                {

                    for (int recoverObjIndex = 0;
                        recoverObjIndex < TZ_MusicManager.fadeAndRecoverList[recoverIndex].recoveAudioPool.Count;
                        recoverObjIndex++)
                    {

                        TZ_MusicManager.fadeAndRecoverList[recoverIndex].recoveAudioPool[recoverObjIndex].
                            GetComponent<TZ_AudioSourceObj>().isVolumeFade = false;

                        TZ_MusicManager.fadeAndRecoverList[recoverIndex].recoveAudioPool[recoverObjIndex].
                            GetComponent<TZ_AudioSourceObj>().isVolumeRecover = true;

                    }

                    TZ_MusicManager.fadeAndRecoverList.RemoveAt(recoverIndex);

                    break;

                }

            }

        }

    }

}
