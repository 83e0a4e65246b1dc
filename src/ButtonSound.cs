/*
 * Plays the button's click sound through the shared effects source unless muted or disabled.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {
    public AudioClip sound;
	void OnClick(){
		if(PlayerData.Mute == 0 && GetComponent<UIButton>().enabled){
            GameEngine.SFX.PlayOneShot(sound);
        }
	}
}
