// Stand-in for the Unity engine's UI (UnityEngine.UI): plain components holding their fields and drawing nothing.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1);
		public int fontSize { get; set; } = 14;
	}

	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	public class RawImage : Behaviour
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);
	}

	public class Button : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class CanvasScaler : Behaviour
	{
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	/// <summary>
	/// Adds nothing to Transform here, while Unity's RectTransform has anchor, pivot and size
	/// members.
	/// </summary>
	public class RectTransform : Transform
	{
	}
}
