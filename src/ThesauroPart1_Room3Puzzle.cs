/*
 * Gates a destructible pump behind electric fields: Start disables the pump's MeshCollider, and
 * DesactivateElectricFields enables it again while hiding both fields and turning off both laser
 * gates. OnToxicWaterPumpDestroyed then plays the solved cinematic.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPart1_Room3Puzzle : MonoBehaviour {

	public GameObject electricField1;
	public GameObject electricField2;
	
	public LaserGateController laserGates1;
	public LaserGateController laserGates2;
	
	public GameObject toxicwaterPump;
	private MeshCollider toxicwaterPumpCollider;
	
	public Cinematic puzzleSolvedCinematic;

	// Start is called once before the first execution of Update after the MonoBehaviour is created
	public virtual void Start () 
	{
		// The pump must carry a MeshCollider; while it is off, nothing can touch the pump.
		toxicwaterPumpCollider = (MeshCollider)toxicwaterPump.GetComponent(typeof(MeshCollider));
		toxicwaterPumpCollider.enabled = false;
	}

	public virtual void DesactivateElectricFields()
	{
		toxicwaterPumpCollider.enabled = true;
		
		electricField1.SetActive(false);
		electricField2.SetActive(false);
		
		laserGates1.TurnOff();
		laserGates2.TurnOff();
	}
	
	public virtual void OnToxicWaterPumpDestroyed()
	{
		puzzleSolvedCinematic.OnTriggerCinematic();
	}
	
	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "puzzle.png");	
	}	
	
	public virtual void Main () {}
}
