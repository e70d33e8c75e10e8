// Stand-in for Unity's UI and events: the components and members the game's scripts call, with no drawing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	/// <summary>
	/// Events, images, texts, buttons and toggles that only hold values and call listeners.
	/// </summary>
	public delegate void UnityAction ();

	public delegate void UnityAction<T0> (T0 arg0);

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls = new List<UnityAction> ();

		public void AddListener (UnityAction call)
		{
			calls.Add (call);
		}

		public void RemoveAllListeners ()
		{
			calls.Clear ();
		}

		public void Invoke ()
		{
			calls.ToList ().ForEach (call => call ());
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call)
		{
			calls.Add (call);
		}

		public void RemoveAllListeners ()
		{
			calls.Clear ();
		}

		public void Invoke (T0 arg0)
		{
			calls.ToList ().ForEach (call => call (arg0));
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public enum Type
		{
			Simple,
			Filled
		}

		public Sprite sprite;
		public Color color = new Vector4 (1, 1, 1, 1);
		public Type type;
		public float fillAmount = 1;
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Button : MonoBehaviour, IPointerClickHandler
	{
		public UnityEvent onClick = new UnityEvent ();

		/// <summary>
		/// Unity's Button invokes only when active and interactable; this one always does.
		/// </summary>
		public void OnPointerClick (PointerEventData eventData)
		{
			onClick.Invoke ();
		}
	}

	public class Toggle : MonoBehaviour, IPointerClickHandler
	{
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();
		bool on;

		/// <summary>A changed value invokes onValueChanged, as in Unity.</summary>
		public bool isOn {
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				onValueChanged.Invoke (value);
			}
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			isOn = !isOn;
		}
	}
}
