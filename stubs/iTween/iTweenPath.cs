// Stand-in for iTweenPath (iTween's named path component): pathName, pathColor, nodes, nodeCount, GetPath.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A named list of path nodes on an object; iTween.MoveTo takes GetPath(name) as its "path".</summary>
public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public Color pathColor = Color.cyan;
	public List<Vector3> nodes = new List<Vector3>();

	/// <summary>The number of nodes; setting it adds nodes (copies of the last, or zero) or drops nodes from the end.</summary>
	public int nodeCount
	{
		get { return nodes.Count; }
		set {
			int count = Math.Max(0, value);
			if (nodes.Count > count) nodes.RemoveRange(count, nodes.Count - count);
			while (nodes.Count < count) nodes.Add(nodes.Count > 0 ? nodes[nodes.Count - 1] : Vector3.zero);
		}
	}

	/// <summary>A copy of the nodes of the live path with that name (case ignored), or null when there is none.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in (iTweenPath[]) FindObjectsOfType(typeof(iTweenPath)))
			if (p.enabled && string.Equals(p.pathName, requestedName, StringComparison.OrdinalIgnoreCase)) return p.nodes.ToArray();
		Debug.LogError("iTweenPath: no path named " + requestedName + ".");
		return null;
	}
}
