// Stand-in for UnityEngine.EventSystems (Unity's UI event system): plain, no pointer device; TouchScreen (stub-only) lets the host and tests tap an object by name, drag it onto another or onto a point, and tap a point of the ground.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable()
		{
			if (current == null)
			{
				current = this;
			}
		}

		void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		// No pointer device reaches the stand-in, so no pointer is over any UI object.
		public bool IsPointerOverGameObject()
		{
			return false;
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public float distance;
		public Vector3 worldPosition;
		public Vector2 screenPosition;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public Camera enterEventCamera { get; set; }
		public Camera pressEventCamera { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	/// <summary>
	/// Stub-only (not Unity's): the finger of the host and the tests. Tap finds an active object by name
	/// (GameObject.Find) and sends it a press, a release and a click the way Unity's event system does:
	/// each event goes to the nearest object, from the tapped one up through its parents, that has an
	/// active handler for it. A Button's click runs its onClick if it is interactable. Returns whether
	/// any handler took the tap.
	/// </summary>
	public static class TouchScreen
	{
		public static bool Tap(string objectName)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null)
			{
				return false;
			}
			return Tap(go, go.transform.position);
		}

		/// <summary>
		/// Drags from an active object (found by name) onto another: a press on the first, then the pointer moves
		/// onto the object dropped onto (the current raycast; over nothing, there is no enter camera), and the
		/// begin drag, drag and end drag events on the first's nearest drag handlers, and the release. Returns
		/// whether any handler took the drag.
		/// </summary>
		public static bool Drag(string fromName, string toName)
		{
			GameObject to = GameObject.Find(toName);
			return to != null && Drag(fromName, to, to.transform.position);
		}

		/// <summary>
		/// Drags from an active object (found by name) onto a point of the world: the current raycast is on the
		/// collider straight below it (cast from 100 units above), or on nothing when none is there.
		/// </summary>
		public static bool Drag(string fromName, Vector3 point)
		{
			RaycastResult at = At(point).pointerCurrentRaycast;
			return Drag(fromName, at.gameObject, at.worldPosition);
		}

		/// <summary>
		/// The pointer data of a tap on a point of the world, for the Lua UI's ground touch: pressed and
		/// released on the collider straight below it (cast from 100 units above), or on nothing.
		/// </summary>
		public static PointerEventData At(Vector3 point)
		{
			RaycastHit hit;
			if (Physics.Raycast(point + Vector3.up * 100f, Vector3.down, out hit, 200f))
			{
				return EventData(hit.transform.gameObject, hit.point);
			}
			return EventData(null, point);
		}

		private static bool Drag(string fromName, GameObject to, Vector3 worldPosition)
		{
			GameObject go = GameObject.Find(fromName);
			if (go == null)
			{
				return false;
			}
			PointerEventData eventData = EventData(go, go.transform.position);

			int taken = 0;
			GameObject downTarget = GetEventHandler<IPointerDownHandler>(go);
			GameObject dragTarget = GetEventHandler<IDragHandler>(go);
			if (downTarget != null)
			{
				taken += Execute<IPointerDownHandler>(downTarget, h => h.OnPointerDown(eventData));
			}
			eventData.pointerCurrentRaycast = Hit(to, worldPosition);
			eventData.position = eventData.pointerCurrentRaycast.screenPosition;
			eventData.enterEventCamera = to != null ? Camera.main : null;
			if (dragTarget != null)
			{
				taken += Execute<IBeginDragHandler>(dragTarget, h => h.OnBeginDrag(eventData));
				taken += Execute<IDragHandler>(dragTarget, h => h.OnDrag(eventData));
			}
			if (downTarget != null)
			{
				taken += Execute<IPointerUpHandler>(downTarget, h => h.OnPointerUp(eventData));
			}
			if (dragTarget != null)
			{
				taken += Execute<IEndDragHandler>(dragTarget, h => h.OnEndDrag(eventData));
			}
			return taken > 0;
		}

		private static RaycastResult Hit(GameObject go, Vector3 worldPosition)
		{
			RaycastResult hit = new RaycastResult();
			hit.gameObject = go;
			hit.worldPosition = worldPosition;
			Camera camera = Camera.main;
			if (camera != null)
			{
				hit.distance = Vector3.Distance(camera.transform.position, worldPosition);
				hit.screenPosition = camera.WorldToScreenPoint(worldPosition);
			}
			return hit;
		}

		private static PointerEventData EventData(GameObject go, Vector3 worldPosition)
		{
			RaycastResult hit = Hit(go, worldPosition);
			PointerEventData eventData = new PointerEventData(EventSystem.current);
			eventData.position = hit.screenPosition;
			eventData.enterEventCamera = eventData.pressEventCamera = Camera.main;
			eventData.pointerCurrentRaycast = hit;
			eventData.pointerPressRaycast = hit;
			return eventData;
		}

		private static bool Tap(GameObject go, Vector3 worldPosition)
		{
			PointerEventData eventData = EventData(go, worldPosition);

			int taken = 0;
			GameObject downTarget = GetEventHandler<IPointerDownHandler>(go);
			GameObject clickTarget = GetEventHandler<IPointerClickHandler>(go);
			if (downTarget != null)
			{
				taken += Execute<IPointerDownHandler>(downTarget, h => h.OnPointerDown(eventData));
			}
			GameObject pressTarget = downTarget != null ? downTarget : clickTarget;
			if (pressTarget != null)
			{
				taken += Execute<IPointerUpHandler>(pressTarget, h => h.OnPointerUp(eventData));
			}
			if (clickTarget != null)
			{
				taken += Execute<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(eventData));
			}
			return taken > 0;
		}

		private static List<T> GetHandlers<T>(GameObject go) where T : class
		{
			List<T> handlers = new List<T>();
			foreach (Component component in go.GetComponents<Component>())
			{
				T handler = component as T;
				if (handler == null)
				{
					continue;
				}
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.isActiveAndEnabled)
				{
					continue;
				}
				handlers.Add(handler);
			}
			return handlers;
		}

		private static GameObject GetEventHandler<T>(GameObject go) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (GetHandlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		// A Selectable that is not interactable gets the event but ignores it, so it is not counted.
		private static int Execute<T>(GameObject go, Action<T> call) where T : class
		{
			int taken = 0;
			foreach (T handler in GetHandlers<T>(go))
			{
				Selectable selectable = handler as Selectable;
				if (selectable == null || selectable.IsInteractable())
				{
					taken++;
				}
				call(handler);
			}
			return taken;
		}
	}
}
