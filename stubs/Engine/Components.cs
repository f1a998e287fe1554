// Stand-in for the Unity engine: cameras, renderers, animation and other components; they hold their settings and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public float near { get; set; } = 0.3f;
		public float far { get; set; } = 1000;
		public bool useOcclusionCulling { get; set; } = true;
		public Matrix4x4 worldToCameraMatrix { get; set; }
		// The viewport as fractions of the screen.
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth => (int)(Screen.width * rect.width);
		public int pixelHeight => (int)(Screen.height * rect.height);

		// The first live, enabled camera (the player makes the main camera first).
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.live)
					foreach (Component c in go.components)
						if (c is Camera cam && cam.enabled && go.activeInHierarchy) return cam;
				return null;
			}
		}

		float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1;
		float halfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;

		// World point to viewport (0..1 across the camera's view, z = distance in front of the camera).
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = halfHeight(p.z);
			if (h == 0) return new Vector3(0.5f, 0.5f, p.z);
			return new Vector3(p.x / (2 * h * aspect) + 0.5f, p.y / (2 * h) + 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = halfHeight(position.z);
			Vector3 p = new Vector3((position.x - 0.5f) * 2 * h * aspect, (position.y - 0.5f) * 2 * h, position.z);
			return transform.position + transform.rotation * p;
		}
	}

	public class Light : Behaviour
	{
	}

	public class Renderer : Component
	{
		public Material[] materials { get; set; } = new Material[0];
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; } = true;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class ParticleSystem : Component
	{
		public float playbackSpeed { get; set; } = 1;
	}

	public class GUITexture : Behaviour
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0 }

	// Holds its controller, parameters and the state last asked to play; animates nothing.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();
		int stateHash;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1;
		public AnimatorCullingMode cullingMode { get; set; }

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
		public void SetTrigger(string name) { triggers.Add(name); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { stateHash = stateNameHash; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateHash);

		internal override Component Clone() => new Animator { runtimeAnimatorController = runtimeAnimatorController, speed = speed, cullingMode = cullingMode, enabled = enabled };
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(int hash) { nameHash = hash; length = 0; }
		public int nameHash { get; }
		// Blank controllers hold no clips, so every state is 0 seconds long and at its start.
		public float length { get; }
		public float normalizedTime { get; }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimationState
	{
		internal string name;
		public float time { get; set; }
		public float length { get; internal set; }
	}

	// Legacy animation: holds a clip and per-name states; playing is only recorded.
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		readonly HashSet<string> playing = new HashSet<string>();

		public AnimationClip clip { get; set; } = new AnimationClip();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState s)) {
					s = new AnimationState { name = name, length = clip != null && clip.name == name ? clip.length : 0 };
					states[name] = s;
				}
				return s;
			}
		}
		public bool IsPlaying(string name) => playing.Contains(name);
		public void Stop(string name) { playing.Remove(name); }

		internal override Component Clone()
		{
			return new Animation { clip = clip, enabled = enabled };
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
}
