/*
 * Stages an opening scene: Start snaps the shared camera to a marker transform, plays the camera
 * shake on this GameObject and fades the arm into an idle clip. Update then keeps the arm busy by
 * picking a random clip whenever nothing is playing.
 */
using System;
using UnityEngine;

[Serializable]
public partial class ArmjobPlanetPt2_LevelScript : MonoBehaviour
{
	public Animation armjobArmAnimation;
	public Transform startCameraTransform;

	ScriptedCameraShaker scriptedCameraShaker;
	
	public ArmjobPlanetPt2_LevelScript () {
	}

	public virtual void  Start (){
		GameUtils.cameraManager.transform.position = startCameraTransform.position;
		GameUtils.cameraManager.transform.rotation = startCameraTransform.rotation;
		
		scriptedCameraShaker = (ScriptedCameraShaker) gameObject.GetComponent(typeof(ScriptedCameraShaker));
		scriptedCameraShaker.Play();

		armjobArmAnimation.CrossFade("idlePunch01");
	}

	public virtual void  Update (){
		if(armjobArmAnimation.isPlaying == false) {
			// The int overload of Range excludes its upper bound, so clipChoice is 1 to 4 and
			// every value hits a case.
			int clipChoice = UnityEngine.Random.Range(1,5);
			
			switch(clipChoice) {
			case 1:
				armjobArmAnimation.CrossFade("Default Take");
				
				break;
			case 2:
				armjobArmAnimation.CrossFade("doublePunch");
				
				break;
			case 3:
				armjobArmAnimation.CrossFade("idlePunch");
				
				break;
			case 4:
				armjobArmAnimation.CrossFade("SinglePunch");
				
				break;
			}
		}
	}
	
	public virtual void OnArmjobAnimationTrigger () {
		armjobArmAnimation.CrossFade("idlePunch01");
	}

	public virtual void  Main (){
	}
}
