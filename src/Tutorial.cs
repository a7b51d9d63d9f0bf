/*
 * Holds one tutorial entry: its ids, its localized title and caption, an item key that groups
 * consecutive panels, a sequence-start flag and a message sent after it is seen.
 */
using UnityEngine;

[System.Serializable]
public class Tutorial
{
	public string titleid;
	public string textid;
	public string titletext;
	public string captiontext;
	public string item;
	
	public bool startOfSequence;
	
	public CustomTarget messageAfterSeen;
}
