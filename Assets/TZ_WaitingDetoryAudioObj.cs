/*
 * On disable, finds this object's entry in the shared list held by MusicManagera.TZ_MusicManager,
 * destroys its linked audio object if one is set, and removes the entry.
 */
using UnityEngine;

public class TZ_WaitingDetoryAudioObj : MonoBehaviour {
    void OnDisable() {
        for (int i = 0; i < MusicManagera.TZ_MusicManager.waitingDestoryObjList.Count; i++) {
            if (MusicManagera.TZ_MusicManager.waitingDestoryObjList[i].destoryObj.GetInstanceID() == gameObject.GetInstanceID()) {
                if (MusicManagera.TZ_MusicManager.waitingDestoryObjList[i].destoryAudio != null) {
                    Object.Destroy(MusicManagera.TZ_MusicManager.waitingDestoryObjList[i].destoryAudio.gameObject);
                }
                MusicManagera.TZ_MusicManager.waitingDestoryObjList.RemoveAt(i);
                // Only the first matching entry is removed; returning right away also means the
                // loop never continues past the index that RemoveAt has just shifted.
                return;
            }
        }
    }
}
