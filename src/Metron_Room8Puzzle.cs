/*
 * Each switch toggles its own laser gate, turning it off if isOn is set and on otherwise; the two
 * gates are independent.
 */
using UnityEngine;

[System.Serializable]
public class Metron_Room8Puzzle : MonoBehaviour
{
	// Public properties
	public LaserGateController firstLaserGate;
	public LaserGateController secondLaserGate;
	
	//Public methods
	public void OnUsedFirstSwitch()
	{
		if(firstLaserGate.isOn)
		{
			firstLaserGate.TurnOff();
		}
		else
		{
			firstLaserGate.TurnOn();
		}
	}
	
	public void OnUsedSecondSwitch()
	{
		if(secondLaserGate.isOn)
		{
			secondLaserGate.TurnOff();
		}
		else
		{
			secondLaserGate.TurnOn();
		}
	}
}
