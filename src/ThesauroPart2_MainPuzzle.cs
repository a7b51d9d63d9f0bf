/*
 * Maps three switch callbacks and the pump-destroyed callback one-to-one onto cinematics, keeping
 * no state, so a repeated call triggers the same cinematic again.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart2_MainPuzzle : MonoBehaviour {
	
	public Cinematic cinematicOnPressButton1;
	public Cinematic cinematicOnPressButton2;
	public Cinematic cinematicOnPressButton3;
	
	public Cinematic cinematicOnPuzzleCompleted;
	
	public virtual void OnSwitch1Pressed()
	{	
		cinematicOnPressButton1.OnTriggerCinematic();
	}

	public virtual void OnSwitch2Pressed()
	{	
		cinematicOnPressButton2.OnTriggerCinematic();
	}
	
	public virtual void OnSwitch3Pressed()
	{	
		cinematicOnPressButton3.OnTriggerCinematic();
	}
	
	public virtual void OnToxicWaterPumpDestroyed()
	{	
		cinematicOnPuzzleCompleted.OnTriggerCinematic();
	}
	
	public virtual void OnDrawGizmos()
	{
		// The icon is drawn one unit above the object.
		Gizmos.DrawIcon(transform.position + Vector3.up, "puzzle.png");	
	}
	
	public virtual void Main () {}
}
