/*
 * Plays the AudioSource of a random child and, whenever it stops, picks another at random, which
 * may be the same track again. When the MusicOff preference is set, the object and its children
 * are destroyed at start, so Update never runs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MidatorTrackComposer : MonoBehaviour {



    AudioSource[] tracks;

    int track;
    bool musicOff;
	// Use this for initialization
	void Start () {
        musicOff = ObscuredPrefs.GetBool("MusicOff", false);
        if (musicOff)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        tracks = new AudioSource[this.transform.childCount];
        int i = 0;
        foreach (Transform child in transform) { tracks[i] = child.gameObject.audio; i++; }
        StartPlayRandomTrack();
	}
	
	// Update is called once per frame
	void Update () {

        if (!tracks[track].isPlaying) StartPlayRandomTrack();

	
	}

    #region RANDOM_METHODS

    void StartPlayRandomTrack()
    {
        track = Random.Range(0, this.transform.childCount);
        tracks[track].Play();
    }

    #endregion


}
