using UnityEngine;

/// <summary>
/// Keeps an object only in a range of the story. LevelManager deactivates it on level load when
/// the adventure state is outside [minAdventureState, maxAdventureState].
/// </summary>
[System.Serializable]
public class AdventureDependentActiveObject : MonoBehaviour
{
	public EAdventureState minAdventureState = EAdventureState.eNULL;
	public EAdventureState maxAdventureState = EAdventureState.eFIRST_USE_MAGNETIC_GLOVE;

	public virtual bool ShouldBeActived(EAdventureState state)
	{
		// Relies on EAdventureState being ordered by story progress.
		return state >= minAdventureState && state <= maxAdventureState;
	}
}
