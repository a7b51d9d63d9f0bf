/*
 * Holds precomputed Animator hashes of the player's base-layer state paths, so state checks
 * compare integers instead of names. The strings must match the Animator controller's layer and
 * state names exactly, because a renamed state gives a hash that matches nothing.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStates : MonoBehaviour
{
	// animation states hashes
	public static int ANIM_IDLE_STATE       = Animator.StringToHash("Base Layer.Idle");
	public static int ANIM_LOCOMOTION_STATE = Animator.StringToHash("Base Layer.Locomotion"); 
	
	public static int ANIM_START_PUSH_STATE = Animator.StringToHash("Base Layer.StartPush");
	public static int ANIM_PUSH_STATE       = Animator.StringToHash("Base Layer.Push"); 
	
	public static int ANIM_JUMP_STATE       = Animator.StringToHash("Base Layer.Jump"); 
	public static int ANIM_FALL_STATE       = Animator.StringToHash("Base Layer.Fall"); 
	public static int ANIM_ROLL_STATE       = Animator.StringToHash("Base Layer.Roll");
	public static int ANIM_HARD_LAND_STATE  = Animator.StringToHash("Base Layer.HardLand");
	public static int ANIM_MORTAL_LAND_STATE  = Animator.StringToHash("Base Layer.MortalLand");
	public static int ANIM_THROW_OBJECT_STATE  = Animator.StringToHash("Base Layer.ThrowObject");

	/// <summary>
	/// The combat, hit and death states use the same "Base Layer." path form as the movement states
	/// above.
	/// </summary>
	public static int ANIM_DASH_ATTACK_STATE  		 = Animator.StringToHash("Base Layer.DashAttack");
	public static int ANIM_ATTACK_1_STATE 		     = Animator.StringToHash("Base Layer.Attack1");
	public static int ANIM_ATTACK_2_STATE 			 = Animator.StringToHash("Base Layer.Attack2");
	public static int ANIM_ATTACK_3_STATE 			 = Animator.StringToHash("Base Layer.Attack3");
	public static int ANIM_HIT_STATE                 = Animator.StringToHash("Base Layer.Hit");
	public static int ANIM_HIT_ON_JUMP_STATE         = Animator.StringToHash("Base Layer.HitOnJump");
	public static int ANIM_DYING_STATE               = Animator.StringToHash("Base Layer.Dying");
	public static int ANIM_GROUND_DYING_STATE        = Animator.StringToHash("Base Layer.GroundDying");
	
	public static int RESET                     	= Animator.StringToHash("Base Layer.RESET");
}
