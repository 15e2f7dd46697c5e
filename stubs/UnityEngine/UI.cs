// Stand-in for Unity's UI and event system: only the members that the scripts and the host call; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	// Remembers the selected object for the host to show
	public class EventSystem : Behaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject;

		public EventSystem()
		{
			current = this;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			currentSelectedGameObject = selected;
		}
	}
}
