/*
 * Turns on the second dialogue trigger once the first dialogue has been shown.
 */
using UnityEngine;

[System.Serializable]
public class Armjob_Room4Puzzle : MonoBehaviour
{
	public GameObject dialogueTrigger1;
	public GameObject dialogueTrigger2;
	
	public void OnDialogue1Shown()
	{
		dialogueTrigger2.SetActive( true );
	}
}
