// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Image, Text, Button) (engine not available here): values are kept, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = new Color (1, 1, 1, 1);
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : UIBehaviour
	{
	}
}
