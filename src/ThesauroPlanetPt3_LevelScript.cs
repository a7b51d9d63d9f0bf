/*
 * Activates the death dialogue trigger when OnMarcellusDeath is called.
 */
using UnityEngine;

[System.Serializable]
public class ThesauroPlanetPt3_LevelScript : MonoBehaviour {
	
	public GameObject	dialoguesOnMarcellusDeathTrigger;
	
	public void OnMarcellusDeath() {
		dialoguesOnMarcellusDeathTrigger.SetActive(true);
	}

}
