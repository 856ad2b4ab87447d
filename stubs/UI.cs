// Stand-in for the engine's UI (UnityEngine.UI): the labels, images, buttons and toggles that the
// scripts set, as plain data for the host to show. Nothing is drawn.
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		// Worked out from the text: 10 units a character, 20 a line.
		public float preferredWidth { get { return 10 * text.Split('\n').Max(l => l.Length); } }
		public float preferredHeight { get { return 20 * text.Split('\n').Length; } }
	}
	public class Image : Behaviour {
		public float fillAmount = 1;
		public Sprite sprite;
	}
	public class Button : Behaviour {
		public bool interactable = true;
	}
	public class ToggleGroup : Behaviour { }
	public class Toggle : Behaviour {
		public ToggleGroup group;
		bool on;
		/// <summary>Turning one on turns the others of its group off.</summary>
		public bool isOn {
			get { return on; }
			set {
				on = value;
				if (value && group != null) {
					foreach (Toggle t in SceneHost.live.Select(g => g.GetComponent<Toggle>()).Where(t => t != null && t != this && t.group == group)) { t.on = false; }
				}
			}
		}
	}
}
