/*
 * Locks the room. Sequence 0 closes both gates at gatesClosingVelocity, and the camera travelling
 * for sequence 1 first activates every spawner in enemySpawners.
 */
using UnityEngine;

[System.Serializable]
public partial class ThesauroPart3_RoomXEntryRoomCinematic : ComposedCinematic {

	public EnemySpawner[] enemySpawners;
	public AnimatedGateController gate1, gate2;
	public float gatesClosingVelocity = 1f;

	public ThesauroPart3_RoomXEntryRoomCinematic ()
	{
	}

	public override void StartCameraTravelling(int numSequence)
	{
		// Spawners activate before the base travelling starts; other sequence numbers run only the
		// base behaviour.
		if (numSequence == 1)
		{
			int i = 0;
			for (int enemySpawnersLength = enemySpawners.Length; i < enemySpawnersLength; i++)
			{
				enemySpawners[i].Activate();
			}
		}
		base.StartCameraTravelling(numSequence);
	}

	public override void PlayAnimation(int numSequence)
	{
		switch (numSequence)
		{
		case 0:
			gate1.OnClose(gatesClosingVelocity);
			gate2.OnClose(gatesClosingVelocity);
			break;
		}
		ChangeState(ComposedCinematic.EState.ePLAYING_FOR_ANIMATION);
	}
}
