// Stand-in for the standard-assets image effects: camera components that keep their settings and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Twirl : MonoBehaviour
	{
		public float angle;
	}

	public class Bloom : MonoBehaviour
	{
		public float bloomIntensity;
	}

	public class SepiaTone : MonoBehaviour
	{
	}

	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity;
	}

	public class Vortex : MonoBehaviour
	{
		public float angle;
	}
}
