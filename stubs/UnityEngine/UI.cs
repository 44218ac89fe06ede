// Stand-in for Unity's uGUI (UnityEngine.UI): the controls hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Color color = new Color(1, 1, 1);
	}

	public class RawImage : Behaviour {}

	public class Text : Behaviour {
		public string text = "";
	}

	public class InputField : Behaviour {
		public string text = "";
	}

	public class Toggle : Behaviour {
		public bool isOn;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public Image image;
	}

	public class Slider : Behaviour {
		public enum Direction { LeftToRight }

		public class SliderEvent {
			List<Action<float>> listeners = new List<Action<float>>();
			public void AddListener(Action<float> call) { listeners.Add(call); }
			internal void Invoke(float v) { foreach (Action<float> call in listeners) call(v); }
		}

		float current;
		public Direction direction;
		public Image image;
		public SliderEvent onValueChanged = new SliderEvent();

		// raises onValueChanged when the value changes
		public float value {
			get { return current; }
			// Any value is stored; Unity's Slider clamps it to its range, 0 to 1 by default.
			set {
				if (value == current) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
