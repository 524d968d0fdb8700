// Stand-in for the engine's UI types (UnityEngine.UI) that the scripts in src/ call; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public float fillAmount = 1f;
		public Color color = new Color (1f, 1f, 1f, 1f);
	}
}
