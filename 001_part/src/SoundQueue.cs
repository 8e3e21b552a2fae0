/*
 * Plays the ListAudio sources one after another; Start needs a non-empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundQueue : MonoBehaviour {


	public List<AudioSource> ListAudio;
	public int iCurrentClip;
	// Use this for initialization
	void Start () {
		ListAudio[0].Play ();
		iCurrentClip = 0;
	}

	// Update is called once per frame
	void Update () {
		// At the last source the count checks fail, so the index stays put.
		if (ListAudio[iCurrentClip].isPlaying == false &&  iCurrentClip < ListAudio.Count && iCurrentClip+1 < ListAudio.Count)
		{
			ListAudio[iCurrentClip].Stop ();
			iCurrentClip++;
			ListAudio[iCurrentClip].Play ();
		}
	}
}
