// Stand-in for the NGUI interface kit: widgets hold their text, sprite, colour, alpha and fill; a button
// runs its On Click handlers while it is enabled.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A widget, or a panel that holds widgets: its alpha fades its children too.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }

	/// <summary>The alpha seen on screen: this widget's times every parent widget's.</summary>
	public float finalAlpha
	{
		get
		{
			float a = 1f;
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<UIWidget>() is UIWidget w) a *= w.alpha;
			return a;
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
}

public class UIProgressBar : UIWidget
{
	public float value;
}

public class UIButton : MonoBehaviour
{
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
	/// <summary>The On Click handlers, as the editor wires them.</summary>
	public List<Action> onClick = new List<Action>();

	void OnClick()
	{
		if (!enabled) return;
		foreach (Action handler in onClick.ToArray()) handler();
	}

	internal override void OnCloned() { onClick = new List<Action>(onClick); }
}
