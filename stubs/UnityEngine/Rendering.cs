// Stand-in for the Unity engine (UnityEngine): what the game calls of rendering and effects. Nothing is drawn:
// renderers, materials, textures, trails, lights and particle systems keep the values the game gives them; the
// camera projects with a real perspective from its transform and field of view.
namespace UnityEngine
{
	public class Texture : Object { }

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader) { this.shader = shader; }

		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public Material[] materials = new Material[0];

		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float startWidth = 1;
		public float endWidth = 1;
		public float time = 5;
	}

	public class Light : Behaviour { }

	// plays for its duration once started, then is no longer alive
	public class ParticleSystem : Component
	{
		public float startSize = 1;
		public float playbackSpeed = 1;
		public float time;
		public float duration = 1;
		float startedAt = -1;

		public bool isPlaying { get { return startedAt >= 0 && Time.time - startedAt < duration; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			startedAt = Time.time;
			time = 0;
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren) { startedAt = -1; }

		public void Clear() { time = 0; }

		public bool IsAlive(bool withChildren) { return isPlaying; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in EngineLoop.objects)
				{
					if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() != null) return g.GetComponent<Camera>();
				}
				return null;
			}
		}

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		// pixels from the bottom left, z the distance in front of the camera
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			float nx = l.x / z / (TanHalf * Aspect), ny = l.y / z / TanHalf;
			return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, l.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			float nx = s.x / Screen.width * 2 - 1, ny = s.y / Screen.height * 2 - 1;
			Vector3 d = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
