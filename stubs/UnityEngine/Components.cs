// Stands in for Unity's built-in components and assets: Camera, Renderer, Collider, Rigidbody, Animation, Audio, ParticleSystem, Texture.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum ForceMode { Force = 0 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, farClipPlane = 1000f;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		public static Camera main => Engine.cameras.Find(c => c.enabled && !c.destroyed && !c.gameObject.asset && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
		public float aspect => Screen.width * rect.width / (Screen.height * rect.height);
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float nx, ny;
			if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
			else { float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); nx = l.x * f / (aspect * l.z); ny = l.y * f / l.z; }
			return new Vector3((nx + 1) / 2, (ny + 1) / 2, l.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}
	}

	// Seen while its position, or its box where it has one, is not wholly behind the main camera nor wholly beyond its far plane.
	// Setting isVisible forces it in or out of view until its object is activated again.
	public class Renderer : Component
	{
		internal bool? forced;
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (forced.HasValue || cam == null) return forced ?? true;
				BoxCollider b = GetComponent<BoxCollider>();
				float near = float.MaxValue, far = float.MinValue;
				for (int i = 0; i < (b == null ? 1 : 8); i++)
				{
					Vector3 p = b == null ? transform.position : transform.TransformPoint(b.center + Vector3.Scale(b.size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1)));
					float z = cam.WorldToViewportPoint(p).z;
					near = Mathf.Min(near, z);
					far = Mathf.Max(far, z);
				}
				return far > 0 && near < cam.farClipPlane;
			}
			set => forced = value;
		}
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
	}

	public class AnimationClip : Object
	{
		public float length { get; } = 1f;
		public WrapMode wrapMode;
	}
	public class TrackedReference { public static implicit operator bool(TrackedReference r) => !(r is null); }
	[Serializable]
	public class AnimationState : TrackedReference
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f, time;
		public bool enabled;
		public WrapMode wrapMode;
		public float length => clip == null ? 0 : clip.length;
	}
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();
		[NonSerialized] List<AnimationState> queue = new List<AnimationState>();
		[NonSerialized] AnimationState current;
		[NonSerialized] double startTime;

		public AnimationState this[string name] => states.Find(s => s.name == name);
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip is null) { Debug.LogError("AddClip: clip is null"); return; }
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
		}
		public bool Play() => !(clip is null) && Play(this[clip.name] != null ? clip.name : AddDefault());
		string AddDefault() { AddClip(clip, clip.name); return clip.name; }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
				return false;
			}
			queue.Clear(); Begin(s, Time.timeD);
			return true;
		}
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			if (isPlaying) queue.Add(s); else Begin(s, Time.timeD);
			return s;
		}
		public bool isPlaying { get { Advance(); return current != null; } }
		public bool IsPlaying(string name) { Advance(); return current != null && current.name == name; }

		void Begin(AnimationState s, double at) { if (current != null) current.enabled = false; current = s; s.enabled = true; s.time = 0; startTime = at; }
		void Advance()
		{
			while (current != null)
			{
				WrapMode w = current.wrapMode != WrapMode.Default ? current.wrapMode : wrapMode;
				double end = startTime + current.length / Math.Max(Math.Abs(current.speed), 1e-6f);
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || Time.timeD < end) { current.time = (float)(Time.timeD - startTime) * current.speed; return; }
				current.enabled = false; current = null;
				if (queue.Count > 0) { var n = queue[0]; queue.RemoveAt(0); Begin(n, end); }
			}
		}
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip, lastPlayed;
		public float volume = 1f;
		public bool loop;
		public void Play() { if (clip is null) return; lastPlayed = clip; }
		public void Pause() { }
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
		public void PlayOneShot(AudioClip c, float volumeScale) { if (!(c is null)) lastPlayed = c; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public void Play(bool withChildren = true) { }
		public void Stop(bool withChildren = true) { }
		public void Pause(bool withChildren = true) => Stop(withChildren);
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Reads the size from a PNG header; anything else gives Unity's 8x8 placeholder and false.
		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			width = png ? BigEndianInt(data, 16) : 8;
			height = png ? BigEndianInt(data, 20) : 8;
			return png;
		}
		static int BigEndianInt(byte[] d, int at) => d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3];
	}
}
