using UnityEngine;

//------------------------------------------------
//
// Class: MaterialOffsetController
//
// Description: Class used to translate over time a texture used in a material
//
// Revision History:
// 3/8/11: Created
//------------------------------------------------
[System.Serializable]
public class MaterialOffsetController : MonoBehaviour 
{
	// Specifies the scrolling speed
	public Vector2 speedOffset = Vector2.zero;
	private Vector2 offset = Vector2.zero;
	// Index of the material to translate
	public int materialIndex;
	// texture name to translate
	public string textureName = "_MainTex";
	
	Material material;
	Renderer mRenderer;
	
	virtual public void Start () 
	{
		// Without a renderer the component disables itself, so LateUpdate never runs.
		if (renderer) {
			mRenderer = renderer;
		} else {
			enabled = false;
		}
	}
	
	virtual public void LateUpdate () 
	{
		// The offset grows without bound. For example, a speed of (0.5, 0) moves it 0.5 per
		// second.
		offset += speedOffset * Time.deltaTime;
		
		// materialIndex must be within the renderer's materials array.
		mRenderer.materials[materialIndex].SetTextureOffset( textureName, offset);
	}
}
