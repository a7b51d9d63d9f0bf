/*
 * Ends the cinematic through the base class, then switches on the object that starts the dialogues
 * with Luh.
 */
using UnityEngine;

[System.Serializable]
public class LuhPlanet_CaveCinematic : SimpleCinematic
{
    // Inspector parameters
    public GameObject dialoguesWithLuhTrigger;

    // Methods
    
    //Cinematic command
    public override void EndCinematic()
    {
        base.EndCinematic();
        dialoguesWithLuhTrigger.SetActive(true);
    }
}
