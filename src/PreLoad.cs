/*
 * On Awake, shows the Korean or English object based on the system language. After one second it
 * fades the fade object's alpha to 1 over half a second, then loads GameScene_New.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class PreLoad : MonoBehaviour {
    public GameObject Korea;
    public GameObject English;
    public GameObject fade;
    void Awake()
    {
        StartCoroutine(Load());

		switch (Application.systemLanguage) 
		{
		case SystemLanguage.Korean:
			Korea.SetActive(true);
			English.SetActive(false);
			break;
		default:
			Korea.SetActive(false);
			English.SetActive(true);
			break;
		}

    }
    IEnumerator Load()
    {
        yield return new WaitForSeconds(1);
        Fade();
        // Waits the same 0.5 s that the fade tween lasts, so the scene loads once the fade has
        // finished.
        yield return new WaitForSeconds(0.5f);
        LoadLevel();
    }
    void Fade()
    {
        TweenAlpha.Begin(fade, 0.5f, 1);
    }
    void LoadLevel()
    {
        SceneManager.LoadScene("GameScene_New");
    }
}
