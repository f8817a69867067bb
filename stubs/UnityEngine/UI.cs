// Stand-in for the Unity engine's UI components (UnityEngine.UI): Text, Image, InputField, Scrollbar.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}

	public class Scrollbar : Behaviour
	{
		public float value;
	}
}
