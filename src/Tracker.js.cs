/*
 * Holds path-following data: waypoints, the current index, position and direction, and a bus-stop
 * playlist with its state. NonSerialized fields are not saved and start from their initializers.
 */
using UnityEngine;

[System.Serializable]
public class Tracker : MonoBehaviour {
	
	public EPathCycle	cycleType;
	public Waypoint[]	waypoints;
	public int			currentWpt;
	[System.NonSerialized]
	public Vector3		currentWptPos		= Vector3.zero;
	[System.NonSerialized]
	public bool			direction			= true;
	
	public bool			busStops			= false;
	public BusStop[]	busStopsPlaylist;
	
	public EBusStopState currentBusStopState = EBusStopState.NOT_PLAYED;
	[System.NonSerialized]
	public bool			resumeBusStop		= false;
}
