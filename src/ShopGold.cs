using UnityEngine;

public class ShopGold : MonoBehaviour {

    UILabel Text;

	// Use this for initialization
	void Start () {
        Text = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
        Text.text = PlayerData.Gold.ToString();
	}
}
