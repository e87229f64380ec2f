// Stand-in for the NGUI UI toolkit: the widgets and tweens the game uses, storing values without drawing.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public int fontSize = 20;
	public Color gradientTop = Color.white, gradientBottom = Color.white;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
	public float fillAmount = 1f;
}

public class UISlider : MonoBehaviour { public float value; }

public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public string normalSprite = "";
	public Action onClick;

	// A press: ignored when the button is disabled or hidden.
	public bool Click()
	{
		if (!isActiveAndEnabled) return false;
		try { if (onClick != null) onClick(); }
		catch (Exception e) { Engine.Report(this, "onClick", e); }
		return true;
	}
}

// Enabling it lays out the active children in a column, then it disables itself.
public class UIGrid : MonoBehaviour
{
	/// <summary>
	/// Rows sit a fixed 100 units apart here, while NGUI's grid spaces them by its cell size and
	/// arrangement settings.
	/// </summary>
	void Update()
	{
		int i = 0;
		foreach (var t in transform.children) if (t.gameObject.activeSelf) t.localPosition = new Vector3(0, -100f * i++, 0);
		enabled = false;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public Action onFinished;
	float factor;
	int dir;
	bool playing;

	public void Play() { PlayForward(); }
	public void PlayForward() { Go(1); }
	public void PlayReverse() { Go(-1); }
	void Go(int d) { dir = d; playing = true; enabled = true; }
	public void ResetToBeginning() { factor = dir < 0 ? 1 : 0; Apply(factor); }

	void Update()
	{
		if (!playing) return;
		factor = Math.Max(0f, Math.Min(1f, factor + (duration > 0 ? dir * Time.deltaTime / duration : dir)));
		Apply(factor);
		if (factor == (dir > 0 ? 1f : 0f))
		{
			playing = false;
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
	protected abstract void Apply(float f);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Apply(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(float f) { transform.localScale = from + (to - from) * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f, value = 1f;
	/// <summary>
	/// Only stores the value, while NGUI's TweenAlpha changes the widget's alpha.
	/// </summary>
	protected override void Apply(float f) { value = from + (to - from) * f; }
}
