/*
 * On each enable, shows "+ " and GameEngine.newBalls, then restarts its alpha fade from full.
 */
using UnityEngine;

public class GetBallLabel : MonoBehaviour {

	void OnEnable () {
		GetComponent<UILabel> ().text = "+ " + GameEngine.newBalls;
		GetComponent<UILabel> ().alpha = 1.0f;
		GetComponent<TweenAlpha> ().ResetToBeginning ();
		GetComponent<TweenAlpha> ().enabled = true;
	}
	
}
