/*
 * Opens the gate when camera travelling completes, before the base handling of that event runs.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroBoss_LuhGateOpenCinematic : SimpleCinematic 
{ 
	public AnimatedGateController luhGate;
	
	public override void  OnCameraTravellingCompleted ()
	{
	  luhGate.OnOpen();
	  base.OnCameraTravellingCompleted ();
	}
}
