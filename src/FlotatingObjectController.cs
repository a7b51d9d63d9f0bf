/*
 * Bobs an object up and down by flotationOffset with an iTween ping-pong move and a looping sound.
 * It starts in Start when initiallyActivated is set or on TurnOn, and it stops on TurnOff.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FlotatingObjectController : MonoBehaviour
{
	public float flotationOffset = 0.0f;
	public iTween.EaseType flotationEaseType = iTween.EaseType.easeInOutSine;
	public AudioSource flotationLoopAudioSource = null;
	public float maxActivationDelay = 1.0f;
	public bool initiallyActivated = true;

	private Transform mTransform;
	private Vector3 originalPosition = Vector3.zero;	
	private Hashtable iTweenHashtable;	
	
	void Start()
	{
		mTransform = transform;
		originalPosition = mTransform.position;
		
		if(flotationLoopAudioSource)
			AudioController.InitAudioSource(flotationLoopAudioSource,gameObject);
			
		if(initiallyActivated)
		{
			StartCoroutine(BeginFloatingMovement());
			AudioController.Play(flotationLoopAudioSource);
		}		
	}
	
	IEnumerator BeginFloatingMovement()
	{
		// A random delay of up to maxActivationDelay keeps several floating objects out of step.
		yield return new WaitForSeconds(Random.Range(0.0f,maxActivationDelay));
		
		iTweenHashtable = iTween.Hash(
				"name","FlotationAnimation",
				"y",flotationOffset,
				"time",1.0f,
				"easetype",flotationEaseType,
				"looptype",iTween.LoopType.pingPong
			);
			// MoveAdd is relative, so the bob runs between the position at this moment and
			// flotationOffset above it, 1 s each way.
			iTween.MoveAdd(gameObject,iTweenHashtable);
		AudioController.Play(flotationLoopAudioSource);
	}
	
	void StopFlotationAnimation()
	{
		iTween.StopByName(gameObject,"FlotationAnimation");
		AudioController.Stop(flotationLoopAudioSource);
	}
	
	void TurnOn()
	{
		StartCoroutine(BeginFloatingMovement());
	}
	
	void TurnOff()
	{
		StopFlotationAnimation();
	}
}
