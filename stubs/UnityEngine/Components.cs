// Stand-in for Unity: rendering, sound, animation and particle components. Nothing is drawn or
// played: they only hold their state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Animator : Behaviour {
		public float speed = 1;
		internal Dictionary<int, float> floats = new Dictionary<int, float>();
		internal int state;

		public static int StringToHash(string name) {
			int h = 17;
			foreach (char c in name) h = h * 31 + c;
			return h;
		}

		public void SetFloat(int id, float value) { floats[id] = value; }
		/// <summary>
		/// The state changes at once here and transitionDuration is ignored, whereas Unity blends
		/// into the new state over that time.
		/// </summary>
		public void CrossFade(int stateNameHash, float transitionDuration) { state = stateNameHash; }
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		/// <summary>
		/// No sound plays in this stub, unlike Unity, which plays the clip.
		/// </summary>
		public void Play() {}
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {}
	}

	// particles live for their lifetime after Emit
	public class ParticleSystem : Component {
		public float startLifetime = 1;
		List<float> deaths = new List<float>();

		public void Emit(int count) {
			for (int i = 0; i < count; i++) deaths.Add(Time.time + startLifetime);
		}

		public bool IsAlive(bool withChildren) {
			return (withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }).Any(p => p.deaths.Any(d => d > Time.time));
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class TrailRenderer : Renderer {
		public float time = 1;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class Light : Behaviour {}

	public class Texture : Object {}

	public class Texture2D : Texture {}

	// a plain perspective camera
	public class Camera : Behaviour {
		public float fieldOfView = 60;

		/// <summary>
		/// Any active camera is returned here, whereas Unity returns the first enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Screen.height / 2f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(Screen.width / 2f + p.x / p.z * f, Screen.height / 2f + p.y / p.z * f, p.z);
		}
	}

	// keeps what the last frame drew, for the start to show
	public static class GUI {
		public static Color color = new Color(1, 1, 1);

		/// <summary>
		/// Nothing is drawn in this stub: a line describing the call goes into Host.drawn instead,
		/// where Unity draws the texture.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) {
			Host.drawn.Add(string.Format("{0} at ({1:F0}, {2:F0}) size {3:F0}x{4:F0} in {5}", image == null ? "texture" : image.name, position.x, position.y, position.width, position.height, color));
		}
	}
}
