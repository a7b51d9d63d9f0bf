/*
 * Links neighbouring platforms for jumping as moving platforms arrive and leave. Each jump spot
 * between two platforms gets its match target only while both ends are in place, and loses it as
 * soon as either end starts going down. Platforms 1 to 4 keep an in-place flag, while P0 and P5
 * have none and are treated as always there. Whichever of two neighbours reports in place second
 * makes the link, so the order in which platforms arrive does not matter.
 */
using UnityEngine;

[System.Serializable]

public class Armjob_Room4BPuzzle : MonoBehaviour
{
	//Public variables
	public JumpTrigger  jumpSpotFromP0ToP1;
	/// <summary>
	/// Spots come in pairs, one for each direction across the same gap, and every handler sets or
	/// clears both spots of a pair together.
	/// </summary>
	public JumpTrigger 	jumpSpotFromP1ToP0;
	public JumpTrigger  jumpSpotFromP1ToP2;
	public JumpTrigger 	jumpSpotFromP2ToP1;
	public JumpTrigger  jumpSpotFromP2ToP3;
	public JumpTrigger 	jumpSpotFromP3ToP2;
	public JumpTrigger  jumpSpotFromP3ToP4;
	public JumpTrigger 	jumpSpotFromP4ToP3;
	public JumpTrigger  jumpSpotFromP4ToP5;
	public JumpTrigger 	jumpSpotFromP5ToP4;
	
	/// <summary>
	/// Each match target goes to the jump spot with the same endpoints, and that spot's target is
	/// set to null when the gap breaks.
	/// </summary>
	public MatchTarget matchTargetFromP0ToP1;
	public MatchTarget matchTargetFromP1ToP0;
	public MatchTarget matchTargetFromP1ToP2;
	public MatchTarget matchTargetFromP2ToP1;
	public MatchTarget matchTargetFromP2ToP3;
	public MatchTarget matchTargetFromP3ToP2;
	public MatchTarget matchTargetFromP3ToP4;
	public MatchTarget matchTargetFromP4ToP3;
	public MatchTarget matchTargetFromP4ToP5;
	public MatchTarget matchTargetFromP5ToP4;
	
	//Private variables
	private bool platform1InPlace;
	private bool platform2InPlace;
	private bool platform3InPlace;
	private bool platform4InPlace;
	
	//Public methods
	public void OnPlatform1InPlace()
	{
		platform1InPlace = true;
		jumpSpotFromP0ToP1.jumpMatchTarget = matchTargetFromP0ToP1;
		jumpSpotFromP1ToP0.jumpMatchTarget = matchTargetFromP1ToP0;
		// Example: if platform 2 arrived first, its own handler skipped the 1–2 link because
		// platform 1 was not yet in place, so the link is made here instead.
		if(platform2InPlace)
		{
			jumpSpotFromP1ToP2.jumpMatchTarget = matchTargetFromP1ToP2;
			jumpSpotFromP2ToP1.jumpMatchTarget = matchTargetFromP2ToP1;
		}
	}
	
	public void OnPlatform1GoingDown()
	{
		platform1InPlace = false;
		jumpSpotFromP0ToP1.jumpMatchTarget = null;
		jumpSpotFromP1ToP0.jumpMatchTarget = null;
		// Both sides of this platform are cleared whatever the neighbour's state, and they are
		// linked again only when this platform next reports in place.
		jumpSpotFromP1ToP2.jumpMatchTarget = null;
		jumpSpotFromP2ToP1.jumpMatchTarget = null;
	}
	
	public void OnPlatform2InPlace()
	{
		platform2InPlace = true;
		if(platform1InPlace)
		{
			jumpSpotFromP1ToP2.jumpMatchTarget = matchTargetFromP1ToP2;
			jumpSpotFromP2ToP1.jumpMatchTarget = matchTargetFromP2ToP1;
		}
		if(platform3InPlace)
		{
			jumpSpotFromP2ToP3.jumpMatchTarget = matchTargetFromP2ToP3;
			jumpSpotFromP3ToP2.jumpMatchTarget = matchTargetFromP3ToP2;
		}
	}
	
	public void OnPlatform2GoingDown()
	{
		platform2InPlace = false;
		jumpSpotFromP1ToP2.jumpMatchTarget = null;
		jumpSpotFromP2ToP1.jumpMatchTarget = null;
		jumpSpotFromP2ToP3.jumpMatchTarget = null;
		jumpSpotFromP3ToP2.jumpMatchTarget = null;
	}
	
	public void OnPlatform3InPlace()
	{
		platform3InPlace = true;
		if(platform2InPlace)
		{
			jumpSpotFromP2ToP3.jumpMatchTarget = matchTargetFromP2ToP3;
			jumpSpotFromP3ToP2.jumpMatchTarget = matchTargetFromP3ToP2;
		}
		if(platform4InPlace)
		{
			jumpSpotFromP3ToP4.jumpMatchTarget = matchTargetFromP3ToP4;
			jumpSpotFromP4ToP3.jumpMatchTarget = matchTargetFromP4ToP3;
		}
	}
	
	public void OnPlatform3GoingDown()
	{
		platform3InPlace = false;
		jumpSpotFromP2ToP3.jumpMatchTarget = null;
		jumpSpotFromP3ToP2.jumpMatchTarget = null;
		jumpSpotFromP3ToP4.jumpMatchTarget = null;
		jumpSpotFromP4ToP3.jumpMatchTarget = null;
	}
	
	public void OnPlatform4InPlace()
	{
		platform4InPlace = true;
		if(platform3InPlace)
		{
			jumpSpotFromP3ToP4.jumpMatchTarget = matchTargetFromP3ToP4;
			jumpSpotFromP4ToP3.jumpMatchTarget = matchTargetFromP4ToP3;
		}
		// The P4–P5 gap needs no check because P5 has no flag.
		jumpSpotFromP4ToP5.jumpMatchTarget = matchTargetFromP4ToP5;
		jumpSpotFromP5ToP4.jumpMatchTarget = matchTargetFromP5ToP4;
	}
	
	public void OnPlatform4GoingDown()
	{
		platform4InPlace = false;
		jumpSpotFromP3ToP4.jumpMatchTarget = null;
		jumpSpotFromP4ToP3.jumpMatchTarget = null;
		jumpSpotFromP4ToP5.jumpMatchTarget = null;
		jumpSpotFromP5ToP4.jumpMatchTarget = null;
	}
}
