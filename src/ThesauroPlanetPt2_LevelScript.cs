/*
 * Counts down two turbines, and when the second is turned off the laser gates turn off.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPlanetPt2_LevelScript : MonoBehaviour {
	
	// Level assets
	public LaserGateController 	laserGates;
	
	int							turbinesLeftToDeactivate = 2;
	
	// PUBLIC FUNCTIONS
	
	public void TurbineTurnOff() {
		turbinesLeftToDeactivate--;
		
		if (turbinesLeftToDeactivate == 0)
			laserGates.TurnOff();
	}

}
