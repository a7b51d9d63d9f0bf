/*
 * Precomputes Animator hashes of full-path base-layer state names so scripts can compare them with
 * GetCurrentAnimatorStateInfo(0).nameHash. Each name must exactly match a state in the
 * controller's Base Layer.
 */
using UnityEngine;

[System.Serializable]
public class AIStates : MonoBehaviour 
{
	public static int ANIM_IDLE_STATE = Animator.StringToHash("Base Layer.Idle");
	public static int ANIM_LOCOMOTION_STATE = Animator.StringToHash("Base Layer.Locomotion");
	public static int ANIM_DETECT_TARGET_STATE = Animator.StringToHash("Base Layer.DetectTarget");
	public static int ANIM_LOST_TARGET_STATE = Animator.StringToHash("Base Layer.LostTarget");
	public static int ANIM_ATTACK_STATE = Animator.StringToHash("Base Layer.Attack");
	public static int ANIM_HIT_STATE = Animator.StringToHash("Base Layer.Hit");
	public static int ANIM_DYING_STATE = Animator.StringToHash("Base Layer.Dying");
	public static int ANIM_IDLE_AUTO3D_STATE = Animator.StringToHash("Base Layer.IdleAuto3D");
	public static int ANIM_HIT_AUTO3D_STATE = Animator.StringToHash("Base Layer.HitAuto3D");
}
