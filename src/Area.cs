/*
 * Describes a box by center and size, with a location tag and reach points, and classifies
 * positions into eight sectors around its center.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Area
{
	/// <summary>
	///    Represents the specific area into which a reaching point is placed
	/// </summary>
	public enum Location {CENTRAL, LEFT, RIGHT, TOP, BOTTOM, TOP_LEFT, TOP_RIGHT, BOTTOM_LEFT, BOTTOM_RIGHT};
	
	/// <summary>
    ///	   The 8 sectors into which a free roaming area is divided
    /// </summary>
	public enum Sector {A, B, C, D, E, F, G, H};
	
	public Vector3 center;
	public Vector3 size;
	
	public Area.Location location  = Area.Location.CENTRAL;
	
	public ArrayList reachPoints;
		
	/// <summary>
	/// Ignores height, picks a quadrant, then splits it along the box diagonal; A to H run
	/// counterclockwise from +x. For size (4, _, 2) and offset (1, 0, 1): dot = -2 + 4 = 2, giving
	/// B.
	/// </summary>
	public virtual Area.Sector determinePositionSector (Vector3 p)
	{
		Vector3 dirPosition = p - center;
		dirPosition.y = 0;
		
		float scalarProduct = 0;
		
		Area.Sector sector;
		
		// Points on an axis fall to the non-negative side.
		if(dirPosition.z >= 0){
			if(dirPosition.x >= 0){
				scalarProduct = Vector3.Dot(new Vector3(-size.z, 0, size.x), dirPosition);
				if(scalarProduct >= 0){
					sector = Area.Sector.B;
				}else{
					sector = Area.Sector.A;
				}
			}else{
				scalarProduct = Vector3.Dot(new Vector3(-size.z, 0, -size.x), dirPosition);
				if(scalarProduct >= 0) {
					sector = Area.Sector.D;
				}else {
					sector = Area.Sector.C;
				}
			}
		}else {
			if(dirPosition.x >= 0){
				scalarProduct = Vector3.Dot(new Vector3(size.z, 0, size.x), dirPosition);
				if(scalarProduct >= 0){
					sector = Area.Sector.H;
				}else{
					sector = Area.Sector.G;
				}
			}else {
				scalarProduct = Vector3.Dot(new Vector3(size.z, 0, -size.x), dirPosition);
				if(scalarProduct >= 0){
					sector = Area.Sector.F;
				}else{
					sector = Area.Sector.E;					
				}
			}
		}
		
		return sector;
	}
}
