// Stand-in for UnityEngine.UI (Text, Image, Slider): nothing is drawn; a Text writes
// "<object name>: <text>" to the console when its text changes.
using System;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		string shown;
		public Color color = Color.white;
		public string text {
			get => shown;
			set {
				if (value == shown) return;
				shown = value;
				Console.WriteLine(name + ": " + value);
			}
		}
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Slider : Behaviour {
		public float value;
	}
}
