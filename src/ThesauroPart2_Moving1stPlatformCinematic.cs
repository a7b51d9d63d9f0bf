/*
 * Lifts the first platform and opens two gates. Sequence 0 tweens the platform up 4 units over 1.3
 * seconds, then calls BeginFloatingMovement on it, plays the lift sound and hides the jump spot.
 * Sequences 1 and 2 each open one gate with argument 3.
 */
using UnityEngine;

[System.Serializable]
public partial class ThesauroPart2_Moving1stPlatformCinematic : ComposedCinematic {

	public GameObject platform;
	public GameObject jumpSpotToDeactivate;
	public AudioClip liftPlatformSound;
	public AnimatedGateController gate1, gate2;
	private System.Collections.Hashtable iTweenHashtable;

	public ThesauroPart2_Moving1stPlatformCinematic ()
	{
	}

	public override void PlayAnimation(int numSequence)
	{
		switch (numSequence)
		{
		case 0:
			// The target y is absolute and computed from the current position, so a platform at y
			// 2 moves to y 6.
			iTweenHashtable = iTween.Hash("y", platform.transform.position.y + 4, "easetype", iTween.EaseType.easeOutBack, "time", 1.3f, "oncompletetarget", platform, "oncomplete", "BeginFloatingMovement");
			iTween.MoveTo(platform, iTweenHashtable);
			AudioController.PlayAtPosition(liftPlatformSound, jumpSpotToDeactivate.transform.position);
			jumpSpotToDeactivate.SetActive(false);
			break;
		case 1:
			gate1.OnOpen(3f);
			break;
		case 2:
			gate2.OnOpen(3f);
			break;
		}
		ChangeState(ComposedCinematic.EState.ePLAYING_FOR_ANIMATION);
	}

}
