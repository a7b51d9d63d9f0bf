/*
 * Moves and turns the escaping character each physics step using the state held by
 * AILuhKingController, and does nothing in either Auto3D objective state. The desired direction
 * points at the escape point in the detect, choose and escape states, or at the player when
 * stunned. It is flattened and bent sideways around the current obstacle. Rotation turns toward it
 * at a state-dependent rate. Speed drives the rigidbody forward at escapeSpeed only while escaping
 * and otherwise eases velocity toward zero. The order matters: rotation uses this step's
 * direction, and speed uses the new facing.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof(CapsuleCollider))]
[RequireComponent (typeof(Rigidbody))]
public class AILuhKingMotorMecanim : MonoBehaviour
{	
	/// <summary>
	/// A lerp factor per second: with a 0.02 s step, about 2% of the velocity is removed each step.
	/// </summary>
	private float smoothSpeed = 1f;
	/// <summary>
	/// Turn amounts per second for ConstantSlerp; detection uses the fast rate, an obstacle uses
	/// 300, and everything else uses the escape rate.
	/// </summary>
	private float escapeRotationSpeed = 180f;
	private float detectTargetRotationSpeed = 1000f;
	
	/// <summary>
	/// Kept between steps; states that don't set it reuse the last value.
	/// </summary>
	private Vector3 desiredDirection = Vector3.zero;
	
	private AILuhKingController luhKingController;

	private Transform mTransform;
	private Rigidbody mRigidbody;
	private Animator mAnimator;

	public virtual void Awake ()
	{
		luhKingController = (AILuhKingController) gameObject.GetComponent(typeof(AILuhKingController));
		
		mTransform = this.transform;
		mRigidbody = this.rigidbody;
		mAnimator = (Animator) gameObject.GetComponent(typeof(Animator));
		
		Restart ();
	}

	/// <summary>
	/// Called from Awake, so the controller's spawnLocation must be set by then.
	/// </summary>
	public virtual void Restart ()
	{
		mTransform.rotation = luhKingController.spawnLocation.transform.rotation;
	}

	public virtual void UpdateDesiredDirection ()
	{
		if(luhKingController.currentState == EAIState.eSTATE_STUNNED){
			desiredDirection = luhKingController.targetTransform.position - mTransform.position;
		}else{
			if(luhKingController.currentState == EAIState.eSTATE_DETECT_TARGET || luhKingController.currentState == EAIState.eSTATE_CHOOSE_WPT || luhKingController.currentState == EAIState.eSTATE_ESCAPE){
				// In idle the previous direction is kept and only flattened, so the character
				// keeps its last heading.
				desiredDirection = luhKingController.currentEscapePosition - mTransform.position;
			}
			
			desiredDirection.y = 0;
			
			if(luhKingController.currentObstacle != null){
				Vector3 obstaclePosition = luhKingController.currentObstaclePosition - luhKingController.currentEscapePosition;
				Vector3 positionDir = mTransform.position - luhKingController.currentEscapePosition;
				
				// Avoids only obstacles closer to the escape point than the character is, so one
				// already passed is ignored.
				if(obstaclePosition.sqrMagnitude < positionDir.sqrMagnitude){
					Vector3 velocityForAvoidingObstacle = Vector3.zero;
					
					Vector3 forwardMovement = desiredDirection;
					forwardMovement.y = 0;
					
					Vector3 dirToObstacle = luhKingController.currentObstaclePosition - mTransform.position;
					dirToObstacle.y = 0;
					
					Vector3 forwardMovementPerpendicular = new Vector3(-forwardMovement.z, 0, forwardMovement.x);
					
					// The chosen perpendicular is always the one pointing away from the obstacle.
					if(Vector3.Cross(forwardMovement, dirToObstacle).y >= 0){
						velocityForAvoidingObstacle = forwardMovementPerpendicular;
					}else{
						velocityForAvoidingObstacle = -forwardMovementPerpendicular;
					}
					
					// The heading's length here is the distance to the escape point: 4 units from
					// it, with the obstacle 2 units off and factor 1, the push has length 4 / 4 =
					// 1 before the angle boost.
					velocityForAvoidingObstacle = velocityForAvoidingObstacle / dirToObstacle.sqrMagnitude * luhKingController.currentObstacle.influenceFactor;
					
					float angleToGetOut = Mathf.Acos(Vector3.Dot(dirToObstacle.normalized, forwardMovement.normalized)) * Mathf.Rad2Deg;
					
					if(angleToGetOut > 30 && angleToGetOut < 60) velocityForAvoidingObstacle *= 1.5f; else if(angleToGetOut < 30) velocityForAvoidingObstacle *= 3;
					
					// The sum is not rescaled, because only its direction is used.
					desiredDirection += velocityForAvoidingObstacle;
				}
			}
		}
	}
	
	public virtual void UpdateRotation ()
	{
		Vector3 rotationUpdate;
		
		// Stunned snaps facing straight at the player; the smoothed turn below then starts from
		// there.
		if(luhKingController.currentState == EAIState.eSTATE_STUNNED) mTransform.rotation = Quaternion.LookRotation(desiredDirection);
		
		if(desiredDirection != Vector3.zero){
			if(luhKingController.currentState == EAIState.eSTATE_DETECT_TARGET)
				rotationUpdate = MathFunctions.ConstantSlerp(mTransform.forward, desiredDirection, detectTargetRotationSpeed * Time.deltaTime);
			else if(luhKingController.currentObstacle)
				rotationUpdate = MathFunctions.ConstantSlerp(mTransform.forward, desiredDirection, 300 * Time.deltaTime);
			else
				rotationUpdate = MathFunctions.ConstantSlerp(mTransform.forward, desiredDirection, escapeRotationSpeed * Time.deltaTime);
			
			mTransform.rotation = Quaternion.LookRotation(rotationUpdate);
		}
	}
	
	public virtual void UpdateSpeed ()
	{
		if(luhKingController.currentState == EAIState.eSTATE_ESCAPE){
			// Speed follows the current facing rather than desiredDirection, so the character runs
			// the way it has turned so far.
			mRigidbody.velocity = this.transform.forward * luhKingController.escapeSpeed;
		}else{
			mRigidbody.velocity = Vector3.Lerp(mRigidbody.velocity, Vector3.zero, smoothSpeed * Time.deltaTime);
		}
	}
	
	public virtual void FixedUpdate ()	
	{
		if(luhKingController.currentState != EAIState.eSTATE_AUTO3D_OBJECTIVE && luhKingController.currentState != EAIState.eSTATE_AUTO3D_OBJECTIVE_HIT) {
			this.UpdateDesiredDirection();
			this.UpdateRotation();
			this.UpdateSpeed();
		}
	}
}
