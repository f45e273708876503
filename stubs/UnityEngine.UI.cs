// Stand-in for Unity's UI package, not the package itself: the fields that the game's scripts use.
using System;

namespace UnityEngine.UI
{
	public class Image : Component
	{
		float fill = 1;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Math.Clamp(value, 0, 1); }
		}
	}

	public class Text : Component
	{
		public string text;
	}

	public class Slider : Component
	{
		public float value;
	}
}
