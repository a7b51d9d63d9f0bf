using UnityEngine;

//------------------------------------------------
//
// Class: MaterialAnimatedTexture
//
// Description: Class used to animate a texture of a material. The texture should be organized as a matrix, divided by rows and columns
//
// Revision History:
// 7/4/11 - Script created
//------------------------------------------------
[System.Serializable]
public class MaterialAnimatedTexture : MonoBehaviour 
{
	// How many columns and rows (x and y respectively) are defined for the animations
	public int columns = 2;
	public int rows = 2;
	private Vector2 size;
	
	// Frames per second
	public int fps = 10;
	private int index = 0;
	private int uIndex;
	private int vIndex;
	
	[System.NonSerialized]
	static string textureName = "_MainTex";
	
	private Vector2 offset;

	private Renderer mRenderer;
	
	virtual public void Awake()
	{
		mRenderer = renderer;
		
		// count how much space are x and y in offset.
		size = new Vector2 (1f / columns, 1f / rows);
		mRenderer.material.SetTextureScale (textureName, size);
	}
	
	// Update is called once per frame
	virtual public void Update () 
	{
		// for every 1 second (int), index is incremented 10 times. 
		index = (int)(Time.time * fps);
		
		// columns * rows is the total number of frames in the matrix
		index = index % (columns * rows);
		
		// uIndex move along x, next step always +1
		uIndex = index % columns;
		
		// vindex move along y, next step is to +1 for every 2 times. 
		vIndex = index / columns;
		
		// this will get the first element of a material to tile
		offset.x = uIndex * size.x;
		
		// use 1 - size.y - vMove because the scales were actually based on the width of x and y, the direction to move is opposite.    
		offset.y = 1.0f - size.y - vIndex * size.y;
		
		mRenderer.material.SetTextureOffset (textureName, offset);
	}
}
