using UnityEngine;

/// <summary>
/// Serializable motor states, where movement is driven either by input or automatically.
/// </summary>
[System.Serializable]
public enum EMotorState {	
	eINPUT_DRIVEN,
	eAUTO_DRIVEN
}
