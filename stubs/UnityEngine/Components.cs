// Stand-in for the Unity engine's physics, rendering, animation, audio and download types: they keep state, nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>
		/// Only enabled BoxColliders on live objects are tested, as axis-aligned boxes that ignore
		/// rotation and scale, unlike Unity, which tests every collider type against its oriented
		/// shape.
		/// </summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			var hits = new List<RaycastHit>();
			foreach (var box in UnityHost.Live().SelectMany(g => g.GetComponents()).OfType<BoxCollider>().Where(b => b.enabled))
			{
				var middle = box.transform.position + box.center;
				float near = 0, far = distance;
				if (Slab(origin.x, direction.x, middle.x, box.size.x, ref near, ref far) && Slab(origin.y, direction.y, middle.y, box.size.y, ref near, ref far) && Slab(origin.z, direction.z, middle.z, box.size.z, ref near, ref far))
					hits.Add(new RaycastHit { collider = box });
			}
			return hits.ToArray();
		}

		static bool Slab(float origin, float direction, float middle, float size, ref float near, ref float far)
		{
			float low = middle - size / 2, high = middle + size / 2;
			if (direction == 0)
				return origin >= low && origin <= high;
			float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}

	public class Material : Object
	{
		public int renderQueue = 2000;

		public Material(string name)
		{
			this.name = name;
		}

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		/// <summary>
		/// Returns the shared material itself, so a change affects every renderer that shares it,
		/// unlike Unity, which gives this renderer its own copy on first access.
		/// </summary>
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class ParticleSystem : Component { }

	public class Sprite : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public byte[] bytes;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AnimationState
	{
		public float time;
		public float speed = 1;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationState this[string clip] => states.TryGetValue(clip, out var state) ? state : states[clip] = new AnimationState();

		/// <summary>
		/// Only records the name and returns true even when no such clip exists, and state time
		/// never advances, unlike Unity, which returns false for a missing clip.
		/// </summary>
		public bool Play(string clip)
		{
			playing = clip;
			return true;
		}

		public void CrossFade(string clip)
		{
			playing = clip;
		}

		public void Rewind(string clip)
		{
			this[clip].time = 0;
		}

		public void Sample() { }

		public void Stop()
		{
			playing = null;
		}

		public bool IsPlaying(string clip) => playing == clip;
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WWW
	{
		readonly Task<byte[]> download;

		public WWW(string url)
		{
			download = Fetch(url);
		}

		static async Task<byte[]> Fetch(string url)
		{
			using var response = await WebRequest.Create(url).GetResponseAsync();
			using var body = new MemoryStream();
			await response.GetResponseStream().CopyToAsync(body);
			return body.ToArray();
		}

		public bool isDone => download.IsCompleted;

		public string error => download.IsFaulted ? download.Exception.InnerException.Message : null;

		public Texture2D texture => download.IsCompletedSuccessfully ? new Texture2D { name = "downloaded", bytes = download.Result } : null;
	}
}
