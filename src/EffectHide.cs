/*
 * Hides a pooled effect once it has played. The wait is the particle start lifetime, else the
 * current animator clip length, else half a second. Hiding makes the effect free again for the
 * pool scans.
 */
using System.Collections;
using UnityEngine;

public class EffectHide : MonoBehaviour {
    private float time = 0.5f;
    void OnEnable(){
        if(GetComponent<ParticleSystem>() != null){
            time = GetComponent<ParticleSystem>().main.startLifetime.constant;
        }
        else if(GetComponent<Animator>() != null){
            time = GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.length;
        }
        StartCoroutine(Hide());
    }

    IEnumerator Hide(){
        yield return new WaitForSeconds(time);
        this.gameObject.SetActive(false);
    }
}
