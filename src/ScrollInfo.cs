/*
 * When a collider carrying ItemInfo enters this trigger, its Num becomes ShopManager's static
 * ItemNum. The ShopManager found at Start then redraws its item panel.
 */
using UnityEngine;

public class ScrollInfo : MonoBehaviour {

    ShopManager manager;

	// Use this for initialization
	void Start () {
        manager = GameObject.Find("ShopManager").GetComponent<ShopManager>();
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.GetComponent<ItemInfo>() != null)
        {
            ShopManager.ItemNum = col.gameObject.GetComponent<ItemInfo>().Num;
            manager.ItemInfo();
        }
    }
}
