// Stands in for iTween: MoveTo, RotateBy, ShakeRotation and Stop, run linearly in scaled time by a component on the target.
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Move, Rotate, Shake }

	class Tween
	{
		public Kind kind;
		public Vector3 start, amount;
		public float time, elapsed;
	}

	List<Tween> mTweens = new List<Tween>();

	static iTween For(GameObject target)
	{
		iTween it = target.GetComponent<iTween>();
		return (it != null) ? it : target.AddComponent<iTween>();
	}

	// Moves to a world position; replaces a running MoveTo.
	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		iTween it = For(target);
		it.mTweens.RemoveAll(t => t.kind == Kind.Move);
		it.mTweens.Add(new Tween { kind = Kind.Move, start = target.transform.position, amount = position, time = time });
	}

	// Turns by amount degrees in local space (Obstacle spins its child 22.5 degrees a step).
	public static void RotateBy(GameObject target, Vector3 amount, float time)
	{
		For(target).mTweens.Add(new Tween { kind = Kind.Rotate, amount = amount, time = time });
	}

	// Shakes the local rotation by up to amount degrees, fading out, and returns to the start.
	public static void ShakeRotation(GameObject target, Vector3 amount, float time)
	{
		iTween it = For(target);
		Tween running = it.mTweens.Find(t => t.kind == Kind.Shake);
		Vector3 start = (running != null) ? running.start : target.transform.localEulerAngles;
		it.mTweens.RemoveAll(t => t.kind == Kind.Shake);
		it.mTweens.Add(new Tween { kind = Kind.Shake, start = start, amount = amount, time = time });
	}

	public static void Stop(GameObject target)
	{
		iTween it = (target != null) ? target.GetComponent<iTween>() : null;
		if (it == null) return;
		foreach (Tween t in it.mTweens)
			if (t.kind == Kind.Shake) target.transform.localEulerAngles = t.start;
		it.mTweens.Clear();
	}

	void Update()
	{
		for (int i = 0; i < mTweens.Count; ++i)
		{
			Tween t = mTweens[i];
			float before = (t.time > 0f) ? t.elapsed / t.time : 0f;
			t.elapsed += Time.deltaTime;
			float f = (t.time > 0f) ? Mathf.Clamp01(t.elapsed / t.time) : 1f;
			bool done = f >= 1f;
			switch (t.kind)
			{
				case Kind.Move:
					transform.position = Vector3.Lerp(t.start, t.amount, f);
					break;
				case Kind.Rotate:
					transform.Rotate(t.amount * (f - before), Space.Self);
					break;
				case Kind.Shake:
					float fade = 1f - f;
					transform.localEulerAngles = done ? t.start : t.start + new Vector3(
						Random.Range(-t.amount.x, t.amount.x) * fade,
						Random.Range(-t.amount.y, t.amount.y) * fade,
						Random.Range(-t.amount.z, t.amount.z) * fade);
					break;
			}
			if (done) mTweens.RemoveAt(i--);
		}
	}
}
