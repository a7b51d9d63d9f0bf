/*
 * Serializable holder for three arrays of header objects: icons, thumbs and buttons.
 */
using UnityEngine;

[System.Serializable]
public class PanelsHeaders
{
	public GameObject[] icons;
	public GameObject[] thumbs;
	public GameObject[] buttons;
}
