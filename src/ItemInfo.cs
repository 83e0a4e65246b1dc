/*
 * Stores a single public integer, Num, on the game object it is attached to.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour {
	public int Num;
}
