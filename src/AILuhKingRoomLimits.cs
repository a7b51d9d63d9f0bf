/*
 * Splits a room's floor into a 3x3 grid of boxes, in the room's local X/Z coordinates, and picks a
 * point for an NPC to flee to given where the NPC and the player stand. Start must run first: it
 * builds the nine areas, files each configured reach point under an area, and computes each box
 * from the room size and four margin lines. GetEscapePosition converts both positions to room
 * space, finds the NPC's box with CalculateAreaBox, and maps the player's sector in that box to a
 * target box, sometimes at random through Choose. It returns the nearest reach point in the target
 * box, or the box centre when the box has none.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class AILuhKingRoomLimits : MonoBehaviour
{
    /// <summary>
    /// Room extent in local space, centred on the transform's origin; only x and z are read, as
    /// ±size/2 bounds of the outer boxes.
    /// </summary>
    public Vector3 size;
	/// <summary>
	/// Local x of the left grid line (right works the same way), while top and bottom are local z
	/// values; left must not exceed right and bottom must not exceed top, or CalculateAreaBox's
	/// tests overlap.
	/// </summary>
	public float leftMargin = 0;
	public float rightMargin = 0;
	public float topMargin = 0;
	public float bottomMargin = 0;
	
	/// <summary>
	/// Indexed by the integer value of each area's location. It stays null until Start runs, so
	/// calling GetEscapePosition earlier throws.
	/// </summary>
	private Area[] areas;
	/// <summary>
	/// Each entry is filed under the area whose index equals its location cast to int; its
	/// pointTransform is what gets stored and measured.
	/// </summary>
	public ReachPoint[] reachPoints;
	
	/// <summary>
	/// Rebuilds the boxes from the current fields. Changing the margins or size later has no effect
	/// on the boxes until Start runs again.
	/// </summary>
	public virtual void Start() 
	{
		this.areas = new Area[9]; 
		{for (int i = 0; i < 9; i++) this.areas[i] = new Area();}
	
		//Área 0: Central		
		this.areas[0].location = Area.Location.CENTRAL;
		
		//Área 1: Esquerda
		this.areas[1].location = Area.Location.LEFT;
		
		//Área 2: Direita
		this.areas[2].location = Area.Location.RIGHT;
		
		//Área 3: Cima
		this.areas[3].location = Area.Location.TOP;
		
		//Área 4: Baixo
		this.areas[4].location = Area.Location.BOTTOM;
		
		//Área 5: Esquerda-Cima
		this.areas[5].location = Area.Location.TOP_LEFT;
		
		//Área 6: Direita-Cima
		this.areas[6].location = Area.Location.TOP_RIGHT;
		
		//Área 7: Esquerda-Baixo
		this.areas[7].location = Area.Location.BOTTOM_LEFT;
		
		//Área 8: Direita-Baixo
		this.areas[8].location = Area.Location.BOTTOM_RIGHT;	
		
		//Define pontos de fuga por área
		foreach (Area area in this.areas) area.reachPoints = new ArrayList();
		// Relies on each Location's integer value matching the index whose location was set above.
		// A location outside 0..8 throws IndexOutOfRangeException.
		foreach (ReachPoint escapePoint in this.reachPoints)
		this.areas[(int)escapePoint.location].reachPoints.Add(escapePoint.pointTransform);
		
		//Define posições e dimensões das áreas
		this.areas[0].center = new Vector3(
			(this.rightMargin + this.leftMargin) / 2, 0.05F, 
			
			(this.topMargin + this.bottomMargin) / 2 
		);
		// Every box is 0.1 high, with its centre at y 0.05, so it sits on the floor plane; only x
		// and z matter to the lookups.
		this.areas[0].size = new Vector3(
			this.rightMargin - this.leftMargin, 0.1F,  
			
			this.topMargin - this.bottomMargin
		);
		
		// Side boxes run from the room edge to the margin. With size.x 20 and leftMargin -4, the
		// centre x is (-10 + -4) / 2 = -7 and the width is -10 - (-4) = -6, which the loop at the
		// end turns into 6.
		this.areas[1].center = new Vector3(
			(-this.size.x / 2 + this.leftMargin) / 2, 0.05F, 
						
			(this.topMargin + this.bottomMargin) / 2
		);
		this.areas[1].size = new Vector3(
			-this.size.x / 2 - this.leftMargin, 0.1F, 
			
			this.topMargin - this.bottomMargin
		);
		
		this.areas[2].center = new Vector3(
			(this.size.x / 2 + this.rightMargin) / 2, 0.05F, 
			
			(this.topMargin + this.bottomMargin) / 2
		);
		this.areas[2].size = new Vector3(
			this.size.x/2 - this.rightMargin, 0.1F, 
			
			this.topMargin - this.bottomMargin
		);
		
		this.areas[3].center = new Vector3(
			(this.rightMargin + this.leftMargin) / 2, 0.05F,
			
			(this.size.z / 2 + this.topMargin) / 2
		);
		this.areas[3].size = new Vector3(
			this.rightMargin - this.leftMargin, 0.1F, 
			
			this.size.z / 2 - this.topMargin
		);
		
		this.areas[4].center = new Vector3(
			(this.rightMargin + this.leftMargin) / 2, 0.05F, 
			
			(-this.size.z / 2 + this.bottomMargin) / 2
		);
		this.areas[4].size = new Vector3(
			this.rightMargin - this.leftMargin, 0.1F, 
			
			-this.size.z / 2 - this.bottomMargin
		);
		
		this.areas[5].center = new Vector3(
			(-this.size.x / 2 + this.leftMargin) / 2, 0.05F, 
			
			(this.size.z / 2 + this.topMargin) / 2
		);
		this.areas[5].size = new Vector3(
			- this.size.x / 2 - this.leftMargin, 0.1F, 
			
			this.size.z / 2 - this.topMargin
		);
		
		// Corner boxes are filled out of index order here; each one is written to its own slot, so
		// the order does not matter.
		this.areas[7].center = new Vector3(
			(-this.size.x / 2 + this.leftMargin) / 2, 0.05F, 
			
			(-this.size.z / 2 + this.bottomMargin) / 2
		);
		this.areas[7].size = new Vector3(
			- this.size.x / 2 - this.leftMargin, 0.1F, 
			
			- this.size.z / 2 - this.bottomMargin
		);
		
		this.areas[6].center = new Vector3(
			(this.size.x / 2 + this.rightMargin) / 2, 0.05F, 
			
			(this.size.z / 2 + this.topMargin) / 2
		);
		this.areas[6].size = new Vector3(
			this.size.x / 2 - this.rightMargin, 0.1F,
			
			this.size.z / 2 - this.topMargin
		);
		
		this.areas[8].center = new Vector3(
			(this.size.x / 2 + this.rightMargin) / 2, 0.05F,
			
			(-this.size.z / 2 + this.bottomMargin) / 2
		);
		this.areas[8].size = new Vector3(
			this.size.x / 2 - this.rightMargin, 0.1F, 
			
			- this.size.z / 2 - this.bottomMargin
		);
		
		/* Tratamento final dos valores das caixas de área */
		foreach (Area area in this.areas)
		{
			// Outer box widths come out negative whenever the edge term is the smaller one, as in
			// the left-box example, so every component is made positive here.
			area.size.x = Mathf.Abs(area.size.x);
			area.size.y = Mathf.Abs(area.size.y);
			area.size.z = Mathf.Abs(area.size.z);
		}
	}
		
	/// <summary>
	/// Expects a room-local point. Margin values count as inside the central row or column. For
	/// example, x equal to leftMargin goes to the middle column. Points beyond the room size still
	/// fall into an edge or corner box, because only the margins are tested.
	/// </summary>
	public virtual Area CalculateAreaBox(Vector3 position) 
	{
		if (position.x >= this.leftMargin)
		{
			if (position.x <= this.rightMargin)
			{
				if (position.z >= this.bottomMargin)
				{
					if (position.z <= this.topMargin) return this.areas[0];
					else return this.areas[3];				
				}
				else return this.areas[4];
			}
			else 
			{
				if (position.z >= this.bottomMargin)
				{
					if (position.z <= this.topMargin) return this.areas[2];
					else return this.areas[6];				
				}
				else return this.areas[8];
			}
		}
		else
		{
			if (position.z >= this.bottomMargin)
			{
				if (position.z <= this.topMargin) return this.areas[1];
				else return this.areas[5];				
			}
			else return this.areas[7];
		}
	}
	
	/// <summary>
	/// Both inputs are world positions, and the result is a world position. The NPC's box decides
	/// which table below applies, and the player's sector in that box picks the target box.
	/// </summary>
	public virtual Vector3 GetEscapePosition(Vector3 npcPosition, Vector3 playerPosition)
	{
		/* Ignora as posições vertciais */
		npcPosition.y = 0;
		// Flattening happens in world space before the conversion, so local y can be non-zero if
		// the room is raised or tilted. The box tests ignore y anyway.
		playerPosition.y = 0;
		
		/* Posições paramatrizadas localmente no sistema de coordenadas desta sala*/
	    Vector3 localized_npc_position = this.transform.InverseTransformPoint(npcPosition);
	    Vector3 localized_player_position = this.transform.InverseTransformPoint(playerPosition);
		
	    Area npc_area = this.CalculateAreaBox(localized_npc_position);
		
	    // Placeholder for "not chosen". If no branch below assigns a target, index -1 is used on
	    // areas and throws IndexOutOfRangeException.
	    Area.Location target_area = (Area.Location)(-1);
		Area.Location border_area = npc_area.location;
		/* "Local" refere-se ao local da área */
		/* Área central */
		if (border_area == Area.Location.CENTRAL)
		{
			// From the central box, every sector leads to a random pick between two side boxes
			// through Choose with 50, so the first option wins 51 times in 100.
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			if (local_player_sector == Area.Sector.A) target_area = this.Choose(Area.Location.LEFT, Area.Location.BOTTOM, 50);
			else if (local_player_sector == Area.Sector.B) target_area = this.Choose(Area.Location.BOTTOM, Area.Location.LEFT, 50);
			else if (local_player_sector == Area.Sector.C) target_area = this.Choose(Area.Location.RIGHT, Area.Location.BOTTOM, 50);
			else if (local_player_sector == Area.Sector.D) target_area = this.Choose(Area.Location.BOTTOM, Area.Location.RIGHT, 50);
			else if (local_player_sector == Area.Sector.E) target_area = this.Choose(Area.Location.RIGHT, Area.Location.TOP, 50);
			else if (local_player_sector == Area.Sector.F) target_area = this.Choose(Area.Location.RIGHT, Area.Location.TOP, 50);
			else if (local_player_sector == Area.Sector.G) target_area = this.Choose(Area.Location.TOP, Area.Location.LEFT, 50);
			else if (local_player_sector == Area.Sector.H) target_area = this.Choose(Area.Location.LEFT, Area.Location.TOP, 50);		
		}
		
		/* Área esquerda */	
		else if (border_area == Area.Location.LEFT)
		{
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			// In each side box, two sectors send the NPC straight to an adjacent corner. The other
			// six give that corner a 36 in 100 chance and CENTRAL 64 through ChooseThisOrCentral.
			if (local_player_sector == Area.Sector.A) target_area = Area.Location.BOTTOM_LEFT;
			else if (local_player_sector == Area.Sector.H) target_area = Area.Location.TOP_LEFT;
			else if (local_player_sector == Area.Sector.D) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_LEFT);
			else if (local_player_sector == Area.Sector.E) target_area = this.ChooseThisOrCentral(Area.Location.TOP_LEFT);
			else if (local_player_sector == Area.Sector.F) target_area = this.ChooseThisOrCentral(Area.Location.TOP_LEFT);
			else if (local_player_sector == Area.Sector.G) target_area = this.ChooseThisOrCentral(Area.Location.TOP_LEFT);
			else if (local_player_sector == Area.Sector.C) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_LEFT);
			else if (local_player_sector == Area.Sector.B) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_LEFT);	
		}
		
		/* Área direita */
		else if (border_area == Area.Location.RIGHT)
		{
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			if (local_player_sector == Area.Sector.A) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_RIGHT);
			else if (local_player_sector == Area.Sector.H) target_area = this.ChooseThisOrCentral(Area.Location.TOP_RIGHT);
			else if (local_player_sector == Area.Sector.D) target_area = Area.Location.BOTTOM_RIGHT;
			else if (local_player_sector == Area.Sector.E) target_area = Area.Location.TOP_RIGHT;
			else if (local_player_sector == Area.Sector.F) target_area = this.ChooseThisOrCentral(Area.Location.TOP_RIGHT);
			else if (local_player_sector == Area.Sector.G) target_area = this.ChooseThisOrCentral(Area.Location.TOP_RIGHT);
			else if (local_player_sector == Area.Sector.C) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_RIGHT);
			else if (local_player_sector == Area.Sector.B) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_RIGHT);	
		}
		
		/* Área de cima */
		else if (border_area == Area.Location.TOP)
		{
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			if (local_player_sector == Area.Sector.A) target_area = this.ChooseThisOrCentral(Area.Location.TOP_LEFT);
			else if (local_player_sector == Area.Sector.H) target_area = this.ChooseThisOrCentral(Area.Location.TOP_LEFT);
			else if (local_player_sector == Area.Sector.D) target_area = this.ChooseThisOrCentral(Area.Location.TOP_RIGHT);
			else if (local_player_sector == Area.Sector.E) target_area = this.ChooseThisOrCentral(Area.Location.TOP_RIGHT);
			else if (local_player_sector == Area.Sector.F) target_area = Area.Location.TOP_RIGHT;
			else if (local_player_sector == Area.Sector.G) target_area = Area.Location.TOP_LEFT;
			else if (local_player_sector == Area.Sector.C) target_area = this.ChooseThisOrCentral(Area.Location.TOP_RIGHT);
			else if (local_player_sector == Area.Sector.B) target_area = this.ChooseThisOrCentral(Area.Location.TOP_LEFT);	
		}
		
		/* Área de baixo */
		else if (border_area == Area.Location.BOTTOM)
		{
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			if (local_player_sector == Area.Sector.A) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_LEFT);
			else if (local_player_sector == Area.Sector.H) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_LEFT);
			else if (local_player_sector == Area.Sector.D) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_RIGHT);
			else if (local_player_sector == Area.Sector.E) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_RIGHT);
			else if (local_player_sector == Area.Sector.F) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_RIGHT);
			else if (local_player_sector == Area.Sector.G) target_area = this.ChooseThisOrCentral(Area.Location.BOTTOM_LEFT);
			else if (local_player_sector == Area.Sector.C) target_area = Area.Location.BOTTOM_RIGHT;
			else if (local_player_sector == Area.Sector.B) target_area = Area.Location.BOTTOM_LEFT;	
		}
		
		/* Área cima-esquerda */
		else if (border_area == Area.Location.TOP_LEFT)
		{
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			// From any corner box, the target is always one of its two adjacent side boxes, chosen
			// by sector with no randomness.
			if (local_player_sector == Area.Sector.A) target_area = Area.Location.LEFT;
			else if (local_player_sector == Area.Sector.B) target_area = Area.Location.LEFT;
			else if (local_player_sector == Area.Sector.C) target_area = Area.Location.LEFT;
			else if (local_player_sector == Area.Sector.D) target_area = Area.Location.TOP;
			else if (local_player_sector == Area.Sector.E) target_area = Area.Location.TOP;
			else if (local_player_sector == Area.Sector.F) target_area = Area.Location.TOP;
			else if (local_player_sector == Area.Sector.G) target_area = Area.Location.TOP;
			else if (local_player_sector == Area.Sector.H) target_area = Area.Location.LEFT;	
		}
		
		/* Área cima-direita */
		else if (border_area == Area.Location.TOP_RIGHT)
		{
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			if (local_player_sector == Area.Sector.A) target_area = Area.Location.TOP;
			else if (local_player_sector == Area.Sector.B) target_area = Area.Location.RIGHT;
			else if (local_player_sector == Area.Sector.C) target_area = Area.Location.RIGHT;
			else if (local_player_sector == Area.Sector.D) target_area = Area.Location.RIGHT;
			else if (local_player_sector == Area.Sector.E) target_area = Area.Location.RIGHT;
			else if (local_player_sector == Area.Sector.F) target_area = Area.Location.TOP;
			else if (local_player_sector == Area.Sector.G) target_area = Area.Location.TOP;
			else if (local_player_sector == Area.Sector.H) target_area = Area.Location.TOP;		
		}
		
		/* Área baixo-esquerda */
		else if (border_area == Area.Location.BOTTOM_LEFT)
		{
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			if (local_player_sector == Area.Sector.A) target_area = Area.Location.LEFT;
			else if (local_player_sector == Area.Sector.B) target_area = Area.Location.BOTTOM;
			else if (local_player_sector == Area.Sector.C) target_area = Area.Location.BOTTOM;
			else if (local_player_sector == Area.Sector.D) target_area = Area.Location.BOTTOM;
			else if (local_player_sector == Area.Sector.E) target_area = Area.Location.BOTTOM;
			else if (local_player_sector == Area.Sector.F) target_area = Area.Location.LEFT;
			else if (local_player_sector == Area.Sector.G) target_area = Area.Location.LEFT;
			else if (local_player_sector == Area.Sector.H) target_area = Area.Location.LEFT;
		}
		
		/* Área baixo-direita */
		else if (border_area == Area.Location.BOTTOM_RIGHT)
		{
			Area.Sector local_player_sector = npc_area.determinePositionSector(localized_player_position);
			if (local_player_sector == Area.Sector.A) target_area = Area.Location.BOTTOM;
			else if (local_player_sector == Area.Sector.B) target_area = Area.Location.BOTTOM;
			else if (local_player_sector == Area.Sector.C) target_area = Area.Location.BOTTOM;
			else if (local_player_sector == Area.Sector.D) target_area = Area.Location.RIGHT;
			else if (local_player_sector == Area.Sector.E) target_area = Area.Location.RIGHT;
			else if (local_player_sector == Area.Sector.F) target_area = Area.Location.RIGHT;
			else if (local_player_sector == Area.Sector.G) target_area = Area.Location.RIGHT;
			else if (local_player_sector == Area.Sector.H) target_area = Area.Location.BOTTOM;
		}

		Vector3 escapePosition = Vector3.zero;
		// Linear scan for the reach point with the smallest distance, ties keeping the earlier
		// one. Distance is measured from the flattened world NPC position to each point's
		// unflattened world position.
		if (this.areas[(int)target_area].reachPoints.Count > 0)
		{
			Transform nearestEscapePoint = this.areas[(int)target_area].reachPoints[0] as Transform;
			var smallestDistance = (npcPosition - nearestEscapePoint.position).magnitude;
			for (var i = 1; i < this.areas[(int)target_area].reachPoints.Count; i++)
			{
				Transform otherEscapePoint = this.areas[(int)target_area].reachPoints[i] as Transform;
				var distance = (npcPosition - otherEscapePoint.position).magnitude;
				if (distance < smallestDistance)
				{
					nearestEscapePoint = otherEscapePoint;
					smallestDistance = distance;
				}
			}
			// With no reach points in the target box, the code falls through to the else below,
			// which converts the box centre from room space back to world space.
			escapePosition = nearestEscapePoint.position;
		}
		else escapePosition = this.transform.TransformPoint(this.areas[(int)target_area].center);
		return escapePosition;
	}

    /// <summary>
    /// prob_a is a percentage threshold; values of 99 or more always give a, and negative values
    /// always give b.
    /// </summary>
    public virtual Area.Location Choose(Area.Location a, Area.Location b, int prob_a)
    {
      int dice = UnityEngine.Random.Range(0, 100);
      // Random.Range with int bounds excludes 100, so dice runs 0..99 and a wins on 0..prob_a.
      // That is prob_a + 1 outcomes, so 50 gives a 51% chance.
      return (dice > prob_a) ? b : a;
    }
    public virtual Area.Location ChooseThisOrCentral(Area.Location a)
    {
      // With the threshold 35, a is returned for dice 0..35, 36 times in 100, and CENTRAL
      // otherwise.
      return Choose(a, Area.Location.CENTRAL, 35);
    }
	public virtual void OnDrawGizmos()
	{	
		Gizmos.color = Color.green;
		// Drawing through the room's matrix lets the four lines use local margin and size values,
		// so they follow the room's position, rotation and scale.
		Gizmos.matrix = this.transform.localToWorldMatrix;
		Gizmos.DrawLine(new Vector3(this.leftMargin, 0, -size.z / 2),
			new Vector3(this.leftMargin, 0, size.z / 2));
		Gizmos.DrawLine(new Vector3(this.rightMargin, 0, -size.z / 2),
			new Vector3(this.rightMargin, 0, size.z / 2));
		Gizmos.DrawLine(new Vector3(-size.x / 2, 0, this.topMargin),
			new Vector3(size.x / 2, 0, this.topMargin));
		Gizmos.DrawLine(new Vector3(-size.x / 2, 0, this.bottomMargin),
			new Vector3(size.x / 2, 0, this.bottomMargin));
		
		// Uses the Boo runtime equality check to skip the icons when no reach point array is
		// assigned; each element's pointTransform is still dereferenced.
		if (!RuntimeServices.EqualityOperator(this.reachPoints, null))
		{
			for (var i = 0; i < reachPoints.Length; i++)
			Gizmos.DrawIcon(this.reachPoints[i].pointTransform.position,
				"escape_point.png");
		}
	}
	
	public virtual void Main()
	{
	}
}
