using UnityEngine;

public class RemainAD : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        if (PlayerData.RemainAD <=0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
	}
}
