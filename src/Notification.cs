/*
 * Holds a UILabel reference and a bShown flag shared by every instance.
 */
using UnityEngine;

public class Notification : MonoBehaviour {
	public UILabel text;
	public static bool bShown = false;
}
