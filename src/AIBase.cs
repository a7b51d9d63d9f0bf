/*
 * Sets up an enemy's animator, rigidbody and weak spots, places it at its spawn point and moves it
 * in and out of the auto-3D objective mode, where it is frozen facing world -Z while its weak
 * spots are active. In Awake it reads the targets-distribution XML and keeps only nodes whose
 * objective_type equals the name of characterType. Each kept node becomes a table from target name
 * to position, and GetRandomTargetsDistribution later returns one of these tables at random. The
 * auto-3D methods set the mode's animator bools, and SetStateBackFromAuto3DObjectiveState restores
 * gravity and ends the weak spots.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent (typeof(WeakSpots))]
public class AIBase : MonoBehaviour 
{
	/// <summary>
	/// Resource path handed to XMLParser.Parse; it is read once per instance, in Awake.
	/// </summary>
	static string XMLFile = "XML/targets_distributions";
	public ECharacterType characterType;
	public EAIState currentState = EAIState.eSTATE_IDLE;
	public EAIState lastState = EAIState.eSTATE_IDLE;
	public Transform spawnLocation;
	
	protected Animator mAnimator;
	protected Transform mTransform;
	protected Rigidbody mRigidbody;
	protected Transform originalTransform;
	protected WeakSpots weakSpots;
	
	/// <summary>
	/// One table per matching XML node, mapping a target name to a Vector3; filled by ParseXML.
	/// </summary>
	Hashtable[] possibleTargetsDistributions;
	/// <summary>
	/// Incremented once per pushed table, so after Awake it equals the array length; it stays 0 if
	/// no node matches.
	/// </summary>
	int possibleTargetsDistributionsCount = 0;
		
	public virtual void Awake () 
	{
		mAnimator = gameObject.GetComponent(typeof(Animator)) as Animator;
		mTransform = transform;
		mRigidbody = rigidbody;
		originalTransform = mTransform;
		weakSpots = gameObject.GetComponent(typeof(WeakSpots)) as WeakSpots;
		
		// ParseXML compares nodes against characterType, so that field must already be set before
		// Awake runs.
		possibleTargetsDistributions = ParseXML() as Hashtable[];
		// Without a spawnLocation the object stays where the scene placed it.
		Spawn();
	}
	
	public virtual void Spawn ()
	{
		if (spawnLocation)
		{
			mTransform.position = spawnLocation.position;
			mTransform.rotation = spawnLocation.rotation;
		}
	}

	public virtual void SetState (EAIState newState)
	{		
		currentState = newState;
	}

	public virtual void SetAuto3DObjectiveState ()
	{
		// Clears every other mode bool so that only IdleAuto3D is raised on entry, whatever the
		// animator was doing before.
		mAnimator.SetBool("IdleAuto3D", true);
		mAnimator.SetBool("DetectTarget", false);		
		mAnimator.SetBool("ShouldAttack", false);
		mAnimator.SetBool("Hit", false);
		mAnimator.SetBool("Die", false);
		mAnimator.SetBool("HitAuto3D", false);
		mAnimator.SetBool("ExitAuto3D", false);
		
		currentState = EAIState.eSTATE_AUTO3D_OBJECTIVE;
		originalTransform = mTransform;
		// Euler (0, 180, 0) turns the object to face world -Z regardless of its previous heading.
		mTransform.rotation = Quaternion.Euler(0, 180, 0);		

		mRigidbody.useGravity = false;
		// FreezeAll blocks both movement and rotation, so with gravity off the body stays fixed in
		// place.
		mRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		weakSpots.Init();
	}

	public virtual void SetStateBackFromAuto3DObjectiveState (EAIState newState)
	{
		mAnimator.SetBool("ExitAuto3D", false);
		
		currentState = newState;
		mTransform = originalTransform;
		
		mRigidbody.useGravity = true;
		// Only rotation stays frozen, so physics can move the body again while it stays upright.
		mRigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		
		weakSpots.End();
	}

	public virtual void UpdateAnimatorOnAuto3DPlay ()
	{
		// Lowers IdleAuto3D once the animator reaches the auto-3D idle or hit state, so the bool
		// only triggers entry into that state.
		if (mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == AIStates.ANIM_IDLE_AUTO3D_STATE || mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == AIStates.ANIM_HIT_AUTO3D_STATE)
		{
			mAnimator.SetBool("IdleAuto3D", false);
		}
	}
	
	public virtual void BeginExitAuto3D ()
	{
		mAnimator.SetBool("ExitAuto3D", true);
		mAnimator.SetBool("IdleAuto3D", false);
		mAnimator.SetBool("HitAuto3D", false);
	}
	
	public virtual Hashtable GetRandomTargetsDistribution ()
	{		
		// The integer overload of Random.Range excludes the upper bound, so with 3 distributions
		// the index is 0, 1 or 2.
		int index = Random.Range(0, possibleTargetsDistributionsCount);
		
		return possibleTargetsDistributions[index];
	}

	public virtual void ReceivedFinalAuto3DHit ()
	{
		mAnimator.SetBool("HitAuto3D", true);
		mAnimator.SetBool("IdleAuto3D", false);
		currentState = EAIState.eSTATE_AUTO3D_OBJECTIVE_HIT;
	}

	public virtual System.Array ParseXML ()
	{
		string hashKey = null;
		Vector3 hashValue = Vector3.zero;
		
		IEnumerator attackEnemyNodesEnumerator = XMLParser.Parse(XMLFile);
		XmlNode enemyNode = null;
		XmlAttributeCollection enemyAttributeCollection = null;
		UnityScript.Lang.Array targetsDistributions = new UnityScript.Lang.Array();
		
		// Go through each enemy
		while (attackEnemyNodesEnumerator.MoveNext())
		{
			// A fresh table is created for every node, but it is kept only when the node matches
			// characterType.
			Hashtable possibleTargetDistribution = new Hashtable();
			enemyNode = attackEnemyNodesEnumerator.Current as XmlNode;
			
			// Only process the scale for the specified character type
			if (characterType.ToString() == enemyNode.Attributes["objective_type"].Value)
			{
				// Edit the auto 3d objective component if present in the specified character
				Auto3DObjective auto3DObjective = gameObject.GetComponent(typeof(Auto3DObjective)) as Auto3DObjective;
				
				if (auto3DObjective) 
				{
					// Each matching node overwrites these values, so the last matching node
					// decides the scale and spawn position.
					auto3DObjective.auto3DScale = UnityBuiltins.parseFloat(enemyNode.Attributes["scale"].Value);
					
					auto3DObjective.spawnPosition.x = UnityBuiltins.parseFloat(enemyNode.Attributes["location_x"].Value);
					auto3DObjective.spawnPosition.y = UnityBuiltins.parseFloat(enemyNode.Attributes["location_y"].Value);
					auto3DObjective.spawnPosition.z = UnityBuiltins.parseFloat(enemyNode.Attributes["location_z"].Value);
				}
				
				// Go through each target in the current enemy
				foreach (XmlNode targetNode in enemyNode.ChildNodes)
				{
					// Get link to attributes list
					enemyAttributeCollection = targetNode.Attributes;
					
					hashKey = enemyAttributeCollection["name"].Value;
					
					hashValue.x = UnityBuiltins.parseFloat(enemyAttributeCollection["x"].Value);
					hashValue.y = UnityBuiltins.parseFloat(enemyAttributeCollection["y"].Value);
					hashValue.z = UnityBuiltins.parseFloat(enemyAttributeCollection["z"].Value);
					// Hashtable.Add throws if a name repeats within one node; Vector3 is a struct,
					// so each entry holds its own copy.
					possibleTargetDistribution.Add(hashKey, hashValue);
				}
		
				// Update the current targets distributions with the new map
				targetsDistributions.Push(possibleTargetDistribution);
				possibleTargetsDistributionsCount++;
			}
		}
		
		// Stores all the data read in XML
		return targetsDistributions.ToBuiltin(typeof(Hashtable));
	}
}
