using UnityEngine;
using System;

//------------------------------------------------
//
// Class: EnemyRespawner
//
// Description:  Class in charge of respawning the zombies in their first patrol node
//  
// Revision History:
// 2011/11/03: Class Created
//------------------------------------------------

[System.Serializable]
public partial class EnemyRespawner : Respawner
{
	private AIPatrolController patrolController;
	
	public EnemyRespawner () {}
	
	/// <summary>
	/// The base Start must run first so the transform is cached before ApplyRespawn can run.
	/// </summary>
	override public void Start ()
	{
		base.Start();
		
		patrolController = (AIPatrolController)gameObject.GetComponent(typeof(AIPatrolController));
	}
	
	override public void ApplyRespawn()
	{
		base.ApplyRespawn();
		
		// After the transform is reset, the patrol controller is told to restart.
		patrolController.ReSpawn();
	}
}
