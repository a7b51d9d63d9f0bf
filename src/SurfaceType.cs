using UnityEngine;

//------------------------------------------------
//
// Class: SurfaceType
//
// Description:  Class used to assign different footstep sounds depending on the surface that the player is walking.
//  
// Revision History:
// 2011/11/07: Class Created
// 2012/03/30: fixed serialization bug
//------------------------------------------------

[System.Serializable]
public class SurfaceType : MonoBehaviour
{	
	public AudioClip footstepAudio;
	public float volumeModifier;
	
	public SurfaceType() 
	{
		// A modifier of 1 plays the footstep at unchanged volume.
		volumeModifier = 1.0f;
	}
}
