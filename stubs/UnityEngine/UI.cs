// Stand-in for the Unity engine (not Unity): UI texts and images as plain state.

namespace UnityEngine.UI;

public class Text : Component {
	public string text;
	public Font font;
	public int fontSize;
	public Color color = Color.white;
}

public class Image : Component {
	public Sprite sprite;
	public Color color = Color.white;
}
