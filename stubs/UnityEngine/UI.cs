// Stands in for the Unity engine's UI: graphics, buttons, toggles, input fields and their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	// Listeners added while the event runs wait for its next call.
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.SceneManagement
{
	// Only named by a using line of the project; scenes are loaded through Application.LoadLevel.
	public static class SceneManager { }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public virtual Texture mainTexture { get { return null; } }
	}

	public class Text : Graphic
	{
		static readonly Font Arial = new Font { name = "Arial" };
		public string text { get; set; } = string.Empty;
		public Font font { get; set; } = Arial;
		public int fontSize { get; set; } = 14;

		// Plainly: a wide (CJK) letter is as wide as the font size, any other half of it.
		public float preferredWidth
		{
			get
			{
				float w = 0;
				foreach (char c in text) w += c >= 0x2E80 ? fontSize : fontSize * 0.5f;
				return w;
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
		public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
		public override Texture mainTexture { get { return texture; } }
	}

	public class Selectable : MonoBehaviour { }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public ToggleGroup group { get; set; }

		// Raises onValueChanged only when the value changes. In a group, turning one on turns the others off
		// first, and the last one on stays on unless the group allows switching off.
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (group != null && !on && !group.allowSwitchOff && !group.AnyTogglesOn())
				{
					on = true;
					return;
				}
				if (group != null && on) group.NotifyToggleOn(this);
				onValueChanged.Invoke(on);
			}
		}
	}

	// Its toggles are the active ones that name it as their group.
	public class ToggleGroup : MonoBehaviour
	{
		public bool allowSwitchOff { get; set; }

		Toggle[] Toggles()
		{
			return Array.FindAll(Array.ConvertAll(FindObjectsOfType(typeof(Toggle)), o => (Toggle)o), t => t.group == this);
		}

		public bool AnyTogglesOn() { return Array.Exists(Toggles(), t => t.isOn); }

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in Toggles()) if (t != toggle) t.isOn = false;
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = string.Empty;
	}

	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}
}
