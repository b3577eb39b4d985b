/*
 * Two plain data holders: one pairs an object with its audio source, the other links a playing
 * source to sources faded for it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MusicManagera
{
    //释放的音频源对象池
    public class WaitDestoryObjPool
    {

        public GameObject destoryObj;

        public AudioSource destoryAudio;

    }

    //将因为播放此音频而渐小的音频源渐入
    public class FadeAndRecoverPool
    {

        public AudioSource playAudioPool;

        public List<AudioSource> recoveAudioPool = new List<AudioSource>();

    }

}
