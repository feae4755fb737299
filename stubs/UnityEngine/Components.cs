// Stand-in for Unity: renderers, colliders, cameras, audio, particles and assets (a plain replacement for
// UnityEngine). Nothing is drawn or heard: assets are named placeholders, and a sound prints one line.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class AudioClip : Object { }

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}

	public static class Shader {
		public static void WarmupAllShaders() { }
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material[] shared = new Material[0];

		public Material material {
			get { return 0 < shared.Length ? shared[0] : null; }
			set { materials = new[] { value }; }
		}

		public Material[] materials {
			get { return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); }
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
	}

	// Orthographic only, looking along +z.
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main {
			get {
				foreach (GameObject gameObject in Engine.objects) {
					Camera camera = gameObject.GetComponent<Camera>();
					if (gameObject.tag == "MainCamera" && gameObject.activeInHierarchy && camera && camera.enabled) return camera;
				}
				return null;
			}
		}

		float Scale { get { return rect.height * Screen.height / (2 * orthographicSize); } }

		// In pixels from the bottom left, as in Unity.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 eye = transform.position;
			return new Vector3(
				(rect.x + rect.width / 2) * Screen.width + (position.x - eye.x) * Scale,
				(rect.y + rect.height / 2) * Screen.height + (position.y - eye.y) * Scale,
				position.z - eye.z);
		}

		// From pixels from the top left, as GUI and the host use them.
		internal Vector2 ScreenToWorld(Vector2 point) {
			Vector3 eye = transform.position;
			return new Vector2(
				eye.x + (point.x - (rect.x + rect.width / 2) * Screen.width) / Scale,
				eye.y + (Screen.height - point.y - (rect.y + rect.height / 2) * Screen.height) / Scale);
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		bool playing;

		internal override void Reset() { playing = false; }

		public void Play() {
			playing = true;
			Report(clip, "starts", volume);
		}

		public void Stop() {
			if (playing) Report(clip, "stops", volume);
			playing = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			Report(clip, "starts", volume * volumeScale);
		}

		static void Report(AudioClip clip, string what, float level) {
			Engine.Log("sound " + (clip ? clip.name : "(none)") + " " + what + ", volume " + level.ToString("0.###") + " (listener " + AudioListener.volume.ToString("0.###") + ")");
		}
	}

	public class ParticleEmitter : Component {
		internal struct Particle {
			public Vector3 position, velocity;
			public float energy;
			public Color color;
		}

		internal List<Particle> particles = new List<Particle>();

		internal override void Reset() { particles = new List<Particle>(); }

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity) {
			particles.Add(new Particle { position = pos, velocity = velocity, energy = energy, color = color });
		}

		internal void Age(float seconds) {
			for (int i = particles.Count - 1; 0 <= i; i--) {
				Particle particle = particles[i];
				particle.energy -= seconds;
				particle.position = particle.position + particle.velocity * seconds;
				if (particle.energy <= 0) particles.RemoveAt(i); else particles[i] = particle;
			}
		}
	}
}
