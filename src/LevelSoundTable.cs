/*
 * Maps LEVEL_SOUND keys to audio clips and plays the mapped clip as a sound effect; keys missing
 * from the table are ignored.
 */
using UnityEngine;

using System.Collections.Generic;

public class LevelSoundTable : MonoBehaviour
{
	public Dictionary<LEVEL_SOUND, AudioClip> table = new Dictionary<LEVEL_SOUND, AudioClip>();
	
	public void Play(LEVEL_SOUND sound)
	{
		if (table.ContainsKey( sound ))
		{
			Global.audioMgr.PlaySFX( table[ sound ], false );
		}
	}
}
