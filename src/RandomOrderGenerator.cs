/*
 * Returns a random ordering of 0 to theSize−1 by swapping each slot with a random slot at or after
 * it; Random.Range with ints excludes its upper bound.
 */
using UnityEngine;

public class RandomOrderGenerator : MonoBehaviour {
	public static int[] GenerateTable(int theSize) {
		int[] pTable = new int[theSize];
		int pTmp, pIdx;

		for (int i = 0; i < theSize; ++i)
			 pTable[i] = i;
		// Sizes of 2 or less come back in order, so two elements always give [0,1].
		if (2 < theSize) {
			for (int i = 0; i < theSize; ++i) {
				pTmp = Random.Range(i, theSize);
				pIdx = pTable[i];
				pTable[i] = pTable[pTmp];
				pTable[pTmp] = pIdx;
			}
		}
		return pTable;
	}
}
