/*
 * Controls two floating platforms, north and south, each tied to a button and four jump spots.
 * Pressing a side's button hands its jump spots their match targets and raises its platform 2.4
 * units over 1.3 s, after which the platform's BeginFloatingMovement is invoked. Releasing clears
 * the targets and lowers it over 0.7 s, after which this object's Stop...FlotationAnimation plays
 * the drop sound and tells the platform to stop floating. Awake records both rest heights, so the
 * platforms must be at rest when it runs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThesauroDungeonPart3_BridgePuzzle : MonoBehaviour {

	public GameObject northFloatingPlatform;
	public GameObject southFloatingPlatform;
	public AudioClip dropPlatformSound;
	public AudioClip liftPlatformSound;
	
	/// <summary>
	/// Each jump spot is paired with the match target of the same number while its side's button is
	/// down.
	/// </summary>
	public JumpTrigger southJumpSpot1;
	public JumpTrigger southJumpSpot2;
	public JumpTrigger southJumpSpot3;
	public JumpTrigger southJumpSpot4;
	public MatchTarget southMatchTarget1;
	public MatchTarget southMatchTarget2;
	public MatchTarget southMatchTarget3;
	public MatchTarget southMatchTarget4;
	
	public JumpTrigger northJumpSpot1;
	public JumpTrigger northJumpSpot2;
	public JumpTrigger northJumpSpot3;
	public JumpTrigger northJumpSpot4;
	public MatchTarget northMatchTarget1;
	public MatchTarget northMatchTarget2;
	public MatchTarget northMatchTarget3;
	public MatchTarget northMatchTarget4;
	
	/// <summary>
	/// Rest and raised heights for each platform, filled once in Awake.
	/// </summary>
	private float southFloatingPlatformOriginPositionY;
	private float southFloatingPlatformDestPositionY;
	
	private float northFloatingPlatformOriginPositionY;
	private float northFloatingPlatformDestPositionY;
	
	private Hashtable iTweenHashtable;
	
	
	//------

	public virtual void Awake () 
	{
		// Jump spots start without targets, so neither side can be jumped until its button is
		// pressed.
		southJumpSpot1.jumpMatchTarget = null;
		southJumpSpot2.jumpMatchTarget = null;
		southJumpSpot3.jumpMatchTarget = null;
		southJumpSpot4.jumpMatchTarget = null;
		northJumpSpot1.jumpMatchTarget = null;
		northJumpSpot2.jumpMatchTarget = null;
		northJumpSpot3.jumpMatchTarget = null;
		northJumpSpot4.jumpMatchTarget = null;
		
		southFloatingPlatformOriginPositionY = southFloatingPlatform.transform.position.y;
		// Press and release tween to these absolute heights, so repeated presses never drift; a
		// rest y of 5 gives a raised y of 7.4.
		southFloatingPlatformDestPositionY = southFloatingPlatform.transform.position.y + 2.4f;
		
		northFloatingPlatformOriginPositionY = northFloatingPlatform.transform.position.y;
		northFloatingPlatformDestPositionY = northFloatingPlatform.transform.position.y + 2.4f;
	}
		
	public virtual void OnSouthButtonPressed()
	{
		southJumpSpot1.jumpMatchTarget = southMatchTarget1;
		southJumpSpot2.jumpMatchTarget = southMatchTarget2;
		southJumpSpot3.jumpMatchTarget = southMatchTarget3;
		southJumpSpot4.jumpMatchTarget = southMatchTarget4;
		
		// The completion target is the platform, so BeginFloatingMovement must exist on a
		// component of that platform object.
		iTweenHashtable = iTween.Hash("y"			 		, southFloatingPlatformDestPositionY
									  ,"easetype" 	, iTween.EaseType.easeOutBack
									  ,"time"	    			, 1.3f
									  ,"oncompletetarget"	, southFloatingPlatform
									  ,"oncomplete"			, "BeginFloatingMovement");
		iTween.MoveTo(southFloatingPlatform, iTweenHashtable);
		
		// The lift sound plays as the rise starts, while the drop sound waits for the fall to end.
		AudioController.PlayAtPosition(liftPlatformSound, southFloatingPlatform.transform.position);
	}
	
	public virtual void OnSouthButtonReleased()
	{
		southJumpSpot1.jumpMatchTarget = null;
		southJumpSpot2.jumpMatchTarget = null;
		southJumpSpot3.jumpMatchTarget = null;
		southJumpSpot4.jumpMatchTarget = null;
		
		// Completion goes to this gameObject, not the platform, so StopSouthFlotationAnimation
		// below runs here.
		iTweenHashtable = iTween.Hash("y"			 		, southFloatingPlatformOriginPositionY
									  ,"easetype" 	, iTween.EaseType.easeInQuad
									  ,"time"	    			, 0.7f
									  ,"oncompletetarget"	, gameObject
									  ,"oncomplete"			, "StopSouthFlotationAnimation");
		iTween.MoveTo(southFloatingPlatform, iTweenHashtable);
	}
	
	public virtual void StopSouthFlotationAnimation()
	{
		AudioController.PlayAtPosition(dropPlatformSound, southFloatingPlatform.transform.position);
		// SendMessage requires a receiver on the platform and logs an error if there is none.
		southFloatingPlatform.SendMessage("StopFlotationAnimation");
	}
	
	/// <summary>
	/// Mirrors the south handlers with the north platform, jump spots and match targets.
	/// </summary>
	public virtual void OnNorthButtonPressed()
	{
		northJumpSpot1.jumpMatchTarget = northMatchTarget1;
		northJumpSpot2.jumpMatchTarget = northMatchTarget2;
		northJumpSpot3.jumpMatchTarget = northMatchTarget3;
		northJumpSpot4.jumpMatchTarget = northMatchTarget4;
		
		iTweenHashtable = iTween.Hash("y"			 		, northFloatingPlatformDestPositionY
									  ,"easetype" 	, iTween.EaseType.easeOutBack
									  ,"time"	    			, 1.3f
									  ,"oncompletetarget"	, northFloatingPlatform
									  ,"oncomplete"			, "BeginFloatingMovement");
		iTween.MoveTo(northFloatingPlatform, iTweenHashtable);		
		
		AudioController.PlayAtPosition(liftPlatformSound, northFloatingPlatform.transform.position);
	}
	
	public virtual void OnNorthButtonReleased()
	{
		northJumpSpot1.jumpMatchTarget = null;
		northJumpSpot2.jumpMatchTarget = null;
		northJumpSpot3.jumpMatchTarget = null;
		northJumpSpot4.jumpMatchTarget = null;
		
		iTweenHashtable = iTween.Hash("y"			 		, northFloatingPlatformOriginPositionY
									  ,"easetype" 	, iTween.EaseType.easeInQuad
									  ,"time"	    			, 0.7f
									  ,"oncompletetarget"	, gameObject
									  ,"oncomplete"			, "StopNorthFlotationAnimation");
		iTween.MoveTo(northFloatingPlatform, iTweenHashtable);
	}
	
	public virtual void StopNorthFlotationAnimation()
	{
		AudioController.PlayAtPosition(dropPlatformSound, northFloatingPlatform.transform.position);
		northFloatingPlatform.SendMessage("StopFlotationAnimation");
	}
		
	public virtual void Main () {}
}
