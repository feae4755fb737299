/*
 * Builds a hexagon-shaped board of cells with side length theSize. Copies of the cell prefab are
 * created as children and placed on a hex lattice. Each cell gets an index, a skewed grid
 * coordinate and a doubled-width hex position. A table from grid coordinate to index then links
 * each cell to up to six neighbours. The created objects are returned, or null when the size is
 * below 2.
 */
using UnityEngine;

public class HexCoordinateBase : MonoBehaviour {
	public GameObject itsCell;

	HexCoordinateCell[] itsCells;
	int itsSize;
	int itsTableSize;

	public GameObject[] MakeTable (int theSize, float theGridSize) {
		// About sqrt(3)/2, the row spacing of a hex grid with unit cell spacing.
		const float HEIGHT = 0.866f;
		int pDiameter;
		Vector2 pDistanceH;
		GameObject[] pCells;
		int[] pPositionTable;
		HexCoordinateCell[] pNextCell;
		Vector2 pPositionH;
		int pIndex, pPositionX, pPositionY, pXH;

		if (2 <= theSize) {
			itsSize = theSize;
			pDiameter = itsSize * 2 - 1;
			// A pDiameter by pDiameter square covers every cell; the slots outside the hexagon
			// stay -1.
			pPositionTable = new int[pDiameter * pDiameter];
			for (int i = 0; i < pDiameter * pDiameter; ++i)
				pPositionTable[i] = -1;
			// Hex x moves by 2 per cell and is scaled by 0.5, so horizontal neighbours are one
			// grid size apart.
			pDistanceH = new Vector2(0.5f, HEIGHT) * theGridSize;
			// This equals 3s² − 3s + 1. For s = 3 it gives 7 × 2 + 5 = 19 cells.
			itsTableSize = (itsSize * 3 - 2) * (itsSize - 1) + pDiameter;
			pCells = new GameObject[itsTableSize];
			itsCells = new HexCoordinateCell[itsTableSize];
			pIndex = 0;
			// Top half including the middle row: row i holds size+i cells with grid x 0 to
			// size+i−1. For size 3, row 0 has hex x −2, 0 and 2.
			for (int i = 0; i < itsSize; ++i) {
				pXH = 1 - itsSize - i;
				for (int j = 0; j < itsSize + i; ++j) {
					pPositionH = new Vector2(pXH, i - (itsSize - 1));
					pCells[pIndex] = (GameObject)Instantiate(itsCell);
					pCells[pIndex].transform.parent = transform;
					pCells[pIndex].transform.localPosition = Vector2.Scale(pPositionH, pDistanceH);
					itsCells[pIndex] = pCells[pIndex].GetComponent<HexCoordinateCell>();
					itsCells[pIndex].SetupCell(pIndex, new Vector2(j, i), pPositionH);
					pPositionTable[i * pDiameter + j] = pIndex;
					++pIndex;
					pXH += 2;
				}
			}
			// Bottom half: row i starts at grid x i−size+1, so rows shrink while staying aligned
			// in skewed coordinates. For size 3, row 3 has j from 1 to 4 and hex x −3, −1, 1 and
			// 3.
			for (int i = itsSize; i < itsSize * 2 - 1; ++i) {
				pXH = 1 - itsSize - (pDiameter - 1 - i);
				for (int j = i - itsSize + 1; j < pDiameter; ++j) {
					pPositionH = new Vector2(pXH, i - (itsSize - 1));
					pCells[pIndex] = (GameObject)Instantiate(itsCell);
					pCells[pIndex].transform.parent = transform;
					pCells[pIndex].transform.localPosition = Vector2.Scale(pPositionH, pDistanceH);
					itsCells[pIndex] = pCells[pIndex].GetComponent<HexCoordinateCell>();
					itsCells[pIndex].SetupCell(pIndex, new Vector2(j, i), pPositionH);
					pPositionTable[i * pDiameter + j] = pIndex;
					++pIndex;
					pXH += 2;
				}
			}
			// Directions in grid steps: 0 is (+1,+1), 1 is (+1,0), 2 is (0,−1), 3 is (−1,−1), 4 is
			// (−1,0) and 5 is (0,+1). Bounds checks stay inside the square, and a -1 slot leaves
			// null at the board edge.
			foreach (HexCoordinateCell cell in itsCells) {
				if (cell) {
					pPositionX = cell.RefPositionX();
					pPositionY = cell.RefPositionY();
					pNextCell = new HexCoordinateCell[6];
					pNextCell[0] = null;
					if (pPositionX < pDiameter - 1 && pPositionY < pDiameter - 1) {
						pIndex = (pPositionY + 1) * pDiameter + (pPositionX + 1);
						if (0 <= pPositionTable[pIndex])
							pNextCell[0] = itsCells[pPositionTable[pIndex]];
					}
					pNextCell[1] = null;
					if (pPositionX < pDiameter - 1) {
						pIndex = pPositionY * pDiameter + (pPositionX + 1);
						if (0 <= pPositionTable[pIndex])
							pNextCell[1] = itsCells[pPositionTable[pIndex]];
					}
					pNextCell[2] = null;
					if (0 < pPositionY) {
						pIndex = (pPositionY - 1) * pDiameter + pPositionX;
						if (0 <= pPositionTable[pIndex])
							pNextCell[2] = itsCells[pPositionTable[pIndex]];
					}
					pNextCell[3] = null;
					if (0 < pPositionX && 0 < pPositionY) {
						pIndex = (pPositionY - 1) * pDiameter + (pPositionX - 1);
						if (0 <= pPositionTable[pIndex])
							pNextCell[3] = itsCells[pPositionTable[pIndex]];
					}
					pNextCell[4] = null;
					if (0 < pPositionX) {
						pIndex = pPositionY * pDiameter + (pPositionX - 1);
						if (0 <= pPositionTable[pIndex])
							pNextCell[4] = itsCells[pPositionTable[pIndex]];
					}
					pNextCell[5] = null;
					if (pPositionY < pDiameter - 1) {
						pIndex = (pPositionY + 1) * pDiameter + pPositionX;
						if (0 <= pPositionTable[pIndex])
							pNextCell[5] = itsCells[pPositionTable[pIndex]];
					}
					cell.SetNextCells(pNextCell);
				}
			}
		} else {
			print ("Illegal size " + theSize);
			pCells = null;
		}
		return pCells;
	}
}
