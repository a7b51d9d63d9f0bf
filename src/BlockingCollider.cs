/*
 * Switches the BoxCollider on this object between solid and trigger: opening lets objects pass
 * through, and closing makes it block them again.
 */
using UnityEngine;


[System.Serializable]
public class BlockingCollider : MonoBehaviour {
	private BoxCollider blockingCollider;
	public bool isOpened = false;
	
	//INITS --------------------------------
		public void Awake(){
		// The object needs a BoxCollider, because the cast result is used without a null check.
		blockingCollider = (BoxCollider) gameObject.GetComponent(typeof(BoxCollider));
	} //------------------------------------
	
	//MESSAGES -----------------------------
		public void OnOpen(){
			// The isOpened guard turns a repeated OnOpen or OnClose into a no-op.
			if(!isOpened){
				isOpened = true;
				blockingCollider.isTrigger = true;
			}
	}
	
		public void OnClose(){
		if(isOpened){
			isOpened = false;
			blockingCollider.isTrigger = false;
		}
	} //------------------------------------
}
