// Stands in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition): from -> to over duration in unscaled time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	// 0 = at `from`, 1 = at `to`.
	public float tweenFactor;
	bool mPlaying;
	int mDirection = 1;
	float mLastTime;

	public void PlayForward() { Play(1); }

	public void PlayReverse() { Play(-1); }

	void Play(int direction)
	{
		mDirection = direction;
		mPlaying = true;
		mLastTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	void Update()
	{
		if (!mPlaying) return;
		float now = Time.realtimeSinceStartup;
		float delta = now - mLastTime;
		mLastTime = now;
		tweenFactor = (duration > 0f) ? Mathf.Clamp01(tweenFactor + mDirection * delta / duration) : (mDirection > 0 ? 1f : 0f);
		Sample(tweenFactor);
		if (tweenFactor == (mDirection > 0 ? 1f : 0f)) mPlaying = false;
	}

	protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) return p.alpha;
			UIWidget w = GetComponent<UIWidget>();
			return (w != null) ? w.alpha : 1f;
		}
		set
		{
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) { p.alpha = value; return; }
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
		}
	}

	protected override void Sample(float factor) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = go.GetComponent<TweenAlpha>();
		if (comp == null) comp = go.AddComponent<TweenAlpha>();
		comp.from = comp.value;
		comp.to = alpha;
		comp.duration = duration;
		comp.tweenFactor = 0f;
		comp.PlayForward();
		if (duration <= 0f) { comp.tweenFactor = 1f; comp.value = alpha; }
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}
