/*
 * Holds an array of objects and returns one by index or at random, returning null for an index out
 * of range or an empty array.
 */
using UnityEngine;

public class RandomFactory {
	
	public GameObject[] Objects;

	public GameObject Get (int i) {
		if (i >= 0 && i < Objects.Length) {
			return Objects[i];
		}
		return null;
	}
	
	public GameObject GetRandom () {
		return Get(Random.Range(0, Objects.Length));
	}
}
