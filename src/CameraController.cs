/*
 * Pans a camera over the ground from single-finger drags. It keeps the camera a set distance back
 * along its view from a look point clamped to x and z bounds. Awake finds that look point and
 * turns input off, and Update handles touches only while isMove is true. Once a press starts over
 * a Team1 object, dragging is refused until release. DOMoveCamera and BackPast tween the camera to
 * a target's local position and back.
 */
using DG.Tweening;
using PRIRORIO.Battle;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public float sliderDisMinSqr = 400f;

	public float distance = 10f;

	public float scaleFactor = 1f;

	public float maxDistance = 30f;

	public float minDistance = 5f;

	public bool isDragCamera;

	private Vector2 oldPosition1;

	private Vector2 oldPosition2;

	private Vector2 lastSingleTouchPosition;

	private Vector3 downPos;

	[Tooltip("是否可以移动摄像头")]
	public bool isMove = true;

	private Vector3 m_CameraOffset;

	private Camera m_Camera;

	private bool m_IsSingleFinger;

	public float xMin = -100f;

	public float xMax = 100f;

	public float zMin = -100f;

	public float zMax = 100f;

	private bool isDragHero;

	private Vector3 pastV3;

	private void Awake()
	{
		m_Camera = GetComponent<Camera>();
		// The point looked at, distance units ahead, so that MoveCamera keeps the camera where it stands.
		m_CameraOffset = m_Camera.transform.position + m_Camera.transform.forward * distance;
		MoveCamera(Vector3.zero);
		// Input stays off until other code sets isMove.
		isMove = false;
		SetMaxPhoneSize();
	}

	/// <summary>
	/// Both adjustments can apply; the bounds are shifted from their inspector values once, in
	/// Awake.
	/// </summary>
	private void SetMaxPhoneSize()
	{
		if (LuaFramework.Util.OuterScreenFlag())
		{
			xMin += 2f;
			xMax -= 2f;
		}
		if (LuaFramework.Util.IsIpad())
		{
			xMin -= 2f;
			xMax += 4f;
		}
	}

	private void OnUseTouch()
	{
		if (Input.touchCount == 1)
		{
			if (IsForbiddenDrag())
			{
				return;
			}
			// Re-anchoring when the previous frame had no single finger stops a lifted finger or a
			// two-finger gesture from making the camera jump.
			if (Input.GetTouch(0).phase == TouchPhase.Began || !m_IsSingleFinger)
			{
				lastSingleTouchPosition = Input.GetTouch(0).position;
				downPos = lastSingleTouchPosition;
			}
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				MoveCamera(Input.GetTouch(0).position);
			}
			m_IsSingleFinger = true;
		}
		else
		{
			m_IsSingleFinger = false;
		}
	}

	private void OnUseMouse()
	{
		distance -= Input.GetAxis("Mouse ScrollWheel") * scaleFactor;
		distance = Mathf.Clamp(distance, minDistance, maxDistance);
		if (Input.GetMouseButtonDown(0))
		{
			lastSingleTouchPosition = Input.mousePosition;
			downPos = lastSingleTouchPosition;
		}
		if (Input.GetMouseButton(0))
		{
			if (!IsForbiddenDrag())
			{
				MoveCamera(Input.mousePosition);
			}
		}
	}

	public void BackPast(float moveTime)
	{
		base.transform.DOLocalMove(pastV3, moveTime);
	}

	public void DOMoveCamera(Transform targetTransform, float moveTime)
	{
		// Only the latest start point is kept, so BackPast undoes only the last move; called
		// before any move, it tweens to the zero vector.
		pastV3 = base.transform.localPosition;
		base.transform.DOLocalMove(targetTransform.localPosition, moveTime);
	}

	private void MoveCamera(Vector3 scenePos)
	{
		// Drag threshold: with sliderDisMinSqr at 400, the pointer must be 20 pixels from where
		// the press began before the camera moves.
		if (!((downPos - scenePos).sqrMagnitude < sliderDisMinSqr))
		{
			isDragCamera = true;
			Vector3 position = m_Camera.ScreenToWorldPoint(new Vector3(lastSingleTouchPosition.x, lastSingleTouchPosition.y, -1f));
			Vector3 position2 = m_Camera.ScreenToWorldPoint(new Vector3(scenePos.x, scenePos.y, -1f));
			Vector3 vector = position2 - position;
			// Negated so the ground follows the finger, and scaled by camera height times 0.02
			// (e.g. 0.2 at height 10), so a higher camera pans further for the same drag.
			m_CameraOffset += -new Vector3(vector.x, 0f, vector.z) * m_Camera.transform.position.y * 0.02f;
			m_CameraOffset = new Vector3(Mathf.Clamp(m_CameraOffset.x, xMin, xMax), m_CameraOffset.y, Mathf.Clamp(m_CameraOffset.z, zMin, zMax));
			lastSingleTouchPosition = scenePos;
			m_Camera.transform.position = m_CameraOffset + m_Camera.transform.forward * (0f - distance);
		}
	}

	private void ScaleCamera()
	{
		Vector2 position = Input.GetTouch(0).position;
		Vector2 position2 = Input.GetTouch(1).position;
		float num = Vector3.Distance(position, position2);
		// The pinch change is measured against the previous call's touches, so the first call
		// compares with stale or zero positions.
		float num2 = Vector3.Distance(oldPosition1, oldPosition2);
		distance -= (num - num2) * scaleFactor * Time.deltaTime;
		distance = Mathf.Clamp(distance, minDistance, maxDistance);
		oldPosition1 = position;
		oldPosition2 = position2;
	}

	private bool IsForbiddenDrag()
	{
		if (isDragHero)
		{
			return true;
		}
		Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
		// This flag stays set until Update sees the left mouse button released.
		if (Physics.Raycast(ray, out var hitInfo) && hitInfo.transform.gameObject.layer == Layers.Team1.ToInt())
		{
			isDragHero = true;
			return true;
		}
		return false;
	}

	private void Update()
	{
		if (isMove)
		{
			OnUseTouch();
			if (Input.GetMouseButtonUp(0))
			{
				isDragHero = false;
				isDragCamera = false;
			}
		}
	}
}
