// Stand-in for the NGUI interface kit's tweens: once enabled, a tween plays from its start to its end over its
// duration in real time (so a paused game still animates its interface), then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	protected float factor;

	public void ResetToBeginning()
	{
		factor = 0f;
		Sample(0f);
	}

	protected abstract void Sample(float t);

	void Update()
	{
		factor += Time.unscaledDeltaTime / (duration > 0f ? duration : 1e-4f);
		if (factor >= 1f) factor = 1f;
		Sample(factor);
		if (factor >= 1f) enabled = false;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Sample(float t)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = Mathf.Lerp(from, to, t);
	}

	/// <summary>Fades the object's widget from its alpha now to the given one.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		UIWidget widget = go.GetComponent<UIWidget>();
		tween.from = widget != null ? widget.alpha : 1f;
		tween.to = alpha;
		tween.duration = duration;
		tween.factor = 0f;
		tween.enabled = true;
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample(float t) { transform.localScale = from + (to - from) * t; }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Sample(float t) { transform.localPosition = from + (to - from) * t; }
}
