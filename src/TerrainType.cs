/*
 * Marks an object as terrain and records its floor and wall surface kinds. Fireballs vanish on
 * touching any object that has it.
 */
using UnityEngine;

public class TerrainType : MonoBehaviour {

	public enum Surface {Normal, Grass, Sand, Water, Metal, Wood, SameAsSurface};

	public Surface myType;
	public Surface myWall = Surface.SameAsSurface;
}
