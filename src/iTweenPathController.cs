using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Drives a target along the path of the sibling iTweenPath, or to a single point when singlePoint
/// is set.
/// </summary>
[Serializable]
[RequireComponent (typeof (iTweenPath))]
public class iTweenPathController : MonoBehaviour
{
	
	public iTween.EaseType easeType = iTween.EaseType.easeInOutSine;
	public float duration = 1.0f;
	
	public bool singlePoint;
	public bool orientToPath;
	
	
	public Transform[] controlTransforms;
	public CustomTarget OnCompleteMessage;
	
	
	public GameObject targetToMove;
	
	private iTweenPath miTweenPath;
	
	
	
	// Use this for initialization
	public virtual void Start ()
	{
		//if we are an empty, and we don't have a target. Default to camera
		if(targetToMove == null)
			targetToMove = GameUtils.cameraController;
		
		miTweenPath = (iTweenPath)gameObject.GetComponent(typeof(iTweenPath));
		
	}
	
	public virtual void StartMoving()
	{		
		Hashtable miArgs = new Hashtable();
		
		// Path mode looks the path up by name in iTween's registry, so pathName must match a
		// registered path.
		if(!singlePoint)
			miArgs.Add ("path", iTweenPath.GetPath(miTweenPath.pathName));
		else{
			// Single-point mode only reads controlTransforms[0], so the array needs at least one
			// entry.
			miArgs.Add ("x", controlTransforms[0].position.x);
			miArgs.Add ("y", controlTransforms[0].position.y);
			miArgs.Add ("z", controlTransforms[0].position.z);
		}
		
		miArgs.Add ("orienttopath", orientToPath);
		miArgs.Add ("lookahead",1.0f);
		miArgs.Add ("time", duration);
		miArgs.Add ("easetype", easeType);
		
		// The completion callback is only added when the target is valid, so the move still runs
		// without one.
		if(OnCompleteMessage.IsValid() )
		{
			miArgs.Add ("oncomplete" , OnCompleteMessage.message);
			miArgs.Add ("oncompletetarget" , OnCompleteMessage.target);
		}
		
		iTween.MoveTo(targetToMove, miArgs);
	}
	
	/// <summary>
	/// Copies control transform positions into the path nodes so the editor path follows moved
	/// children; returns false only when no iTweenPath is found.
	/// </summary>
	public virtual bool CheckPath()
	{
		if(miTweenPath == null)
			miTweenPath = (iTweenPath)gameObject.GetComponent(typeof(iTweenPath));
		
		//if good path
		if(miTweenPath)
		{
			//update position of nodes and node count if different
			if(!singlePoint){
				// Node count is synced first so the loop below indexes controlTransforms with the
				// same length as the node list.
				if(miTweenPath.nodeCount != controlTransforms.Length)
				{
					miTweenPath.nodeCount = controlTransforms.Length;
				}
								
				// regenerate path if necessary
				for(int nodeCounter = 0; nodeCounter < miTweenPath.nodes.Count; nodeCounter++)
				{
					Vector3 node = miTweenPath.nodes[nodeCounter];
					if(node != controlTransforms[nodeCounter].position)
					{
						miTweenPath.nodes[nodeCounter] = controlTransforms[nodeCounter].position;
					}
				}
			}else{
				// Two identical nodes keep a drawable path for a single point, since a path needs
				// at least two nodes.
				miTweenPath.nodeCount = 2;
				
				miTweenPath.nodes[0] = controlTransforms[0].position;
				miTweenPath.nodes[1] = controlTransforms[0].position;
			}
			
			return true;
		}
		
		//path not modified
		return false;
		
	}
	
	public virtual void OnDrawGizmos ()
	{
				
		//draw path lines
		if(CheckPath())
		{
			DrawGizmosPath(0.5f);
		}
		
	}
	
	public virtual void OnDrawGizmosSelected ()
	{
				
		//draw path lines and nodes
		if(CheckPath())
		{
			DrawGizmosPath(1.0f);
			
		}
		
	}
	
	/// <summary>
	/// Lines are drawn fainter than the node spheres; at intensity 1.0 a path alpha of 1 gives 0.8
	/// for spheres and 0.5 for lines.
	/// </summary>
	public virtual void DrawGizmosPath (float intensity)
	{
		var currentColor = miTweenPath.pathColor;
		var fainterColor =  miTweenPath.pathColor;
		currentColor.a *= 0.8f * intensity;
		fainterColor.a *= 0.5f * intensity;
		
		Vector3[] nodes = miTweenPath.nodes.ToArray();
		
		iTween.DrawPath(nodes, fainterColor);
		
	    foreach(Vector3 pos in nodes)
		{
			Gizmos.color = currentColor;
			Gizmos.DrawWireSphere(pos, singlePoint ? 0.3f : 0.2f);
		}
		
		
		
	}
	
	/// <summary>
	/// Only draws once miTweenPath is set, as a child point can ask for drawing before this
	/// controller has found its path.
	/// </summary>
	public virtual void DrawGizmosPath_secure (float intensity)
	{
		//need to do this because we are calling the scene from the control point(child), and unity doesn't garantee which script is executed first
		if(miTweenPath)
			DrawGizmosPath(intensity);
		
	}
	
}
