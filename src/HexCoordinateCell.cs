/*
 * Holds one board cell's index, skewed grid coordinate, hex position and the neighbour array that
 * HexCoordinateBase supplies. It also works out the cell's ring number counted from the centre.
 */
using UnityEngine;

public class HexCoordinateCell : MonoBehaviour {
	int itsOccurrenceId;
	Vector2 itsPositionXY;
	Vector2 itsPositionH;
	int itsLayer;
	HexCoordinateCell[] itsNextCells;

	public void SetupCell (int theOccurrenceId, Vector2 thePositionXY, Vector2 thePositionH) {
		int pX, pY;

		itsOccurrenceId = theOccurrenceId;
		itsPositionXY = thePositionXY;
		itsPositionH = thePositionH;
		pX = (int)Mathf.Abs(itsPositionH.x);
		pY = (int)Mathf.Abs(itsPositionH.y);
		// Hex distance from the centre in doubled-width coordinates. Hex (4,0) gives 4/2 + 0 = 2,
		// hex (3,1) gives (3−1)/2 + 1 = 2, and the centre gives 0.
		itsLayer = Mathf.Max(pX - pY, 0) / 2 + pY;
	}

	public void SetNextCells (HexCoordinateCell[] theNextCells) {
		itsNextCells = theNextCells;
	}

	public int RefOccurrenceId () {
		return itsOccurrenceId;
	}

	/// <summary>
	/// Directions run 0 to 5 as set by HexCoordinateBase; the result is null past the board edge.
	/// </summary>
	public HexCoordinateCell RefNextCell (int theDirection) {
		return itsNextCells[theDirection];
	}

	public int RefPositionX () {
		return (int)itsPositionXY.x;
	}

	public int RefPositionY () {
		return (int)itsPositionXY.y;
	}

	public int RefLayer () {
		return itsLayer;
	}
}
