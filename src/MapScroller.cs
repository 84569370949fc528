/*
 * Moves a target object along MapManager's path in response to vertical mouse drags, release
 * momentum, debug keys and eased scrolls toward a level. Its position is one fractional path
 * index: the integer part picks a segment and the fraction interpolates inside it. Update turns
 * that index into the target's position and heading each frame. Awake either restores the static
 * snapshot written by SaveCameraPosition or snaps to a level, then refreshes the camera's
 * SmoothFollow and broadcasts MapFocusChangedImmediately.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapScroller : SingletonMonoBehaviour<MapScroller, SingletonPolicyBase>
{
	[SerializeField]
	private GameObject m_target;

	[SerializeField]
	private Camera m_mapCamera;

	[SerializeField]
	private float m_targetSpeed = 1f;

	/// <summary>
	/// Path index to ease toward; zero means no scroll is pending, and a new mouse press clears it.
	/// </summary>
	private float m_scrollTarget;

	private Vector3 m_mousePrev;

	private Vector3 m_moveDelta;

	private bool m_swiping;

	private float m_kineticSpeed;

	private float m_kineticDir;

	/// <summary>
	/// Fractional path index; 12.25 means a quarter of the way from point 12 to point 13.
	/// </summary>
	private float m_lastPoint = 35f;

	/// <summary>
	/// Recent drag samples: x and y are screen pixels and z is the Time.time of the sample. At most
	/// 20 are kept.
	/// </summary>
	private Queue<Vector3> m_mousePosHistory = new Queue<Vector3>();

	/// <summary>
	/// Static, so the snapshot taken by SaveCameraPosition can be read back by the Awake of a later
	/// instance.
	/// </summary>
	private static float m_previousLastPoint;

	private static Vector3 m_previousTargetPosition;

	private static Quaternion m_previousTargetRotation;

	public Camera MapCamera
	{
		get
		{
			return m_mapCamera;
		}
	}

	public int TargetPointIndex
	{
		get
		{
			return (int)m_lastPoint;
		}
	}

	private void Start()
	{
		Fabric.EventManager.Instance.PostEvent("Play/Music/Map");
	}

	public void ScrollToLevel(int levelIndex)
	{
		// Clamps the level index to the selectable range and aims at the nearest path point;
		// Update does the easing.
		Transform transform = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels[Mathf.Clamp(levelIndex, 0, SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels.Count - 1)].transform;
		int num = FindClosestPointOnSpline(transform.position);
		m_scrollTarget = num;
	}

	public void SaveCameraPosition()
	{
		m_previousLastPoint = m_lastPoint;
		m_previousTargetPosition = m_target.transform.position;
		m_previousTargetRotation = m_target.transform.rotation;
	}

	protected override void Awake()
	{
		base.Awake();
		int num = 0;
		// Level to show: LastLevelIndex when GameManager asks to focus there, otherwise the result
		// of GetLastPlayedLevel.
		num = ((!SingletonMonoBehaviour<GameManager>.Instance.IsMapFocusingAtLastLevel) ? SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.GetLastPlayedLevel(string.Empty) : SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.LastLevelIndex);
		if (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 1)
		{
			// Branch 1 restores the saved snapshot instead of focusing a level, so num is not used
			// here.
			m_lastPoint = m_previousLastPoint;
			m_target.transform.position = m_previousTargetPosition;
			m_target.transform.rotation = m_previousTargetRotation;
			m_mapCamera.GetComponent<SmoothFollow>().UpdatePosition(true);
			EventManager.SendSimpleEvent(Events.MapFocusChangedImmediately);
		}
		else
		{
			FocusAtLevel(num);
		}
	}

	public Vector3 TargetPosition()
	{
		Vector3[] path = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.Path;
		Vector3 a = path[(int)m_lastPoint];
		Vector3 b = path[(int)m_lastPoint + 1];
		// Lerps between path[i] and path[i+1] by the fraction; at 7.6 this gives 60% of the way
		// from path[7] to path[8].
		float t = m_lastPoint - (float)(int)m_lastPoint;
		return Vector3.Lerp(a, b, t);
	}

	public Vector3 TargetDirection()
	{
		Vector3[] path = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.Path;
		Vector3 vector = path[(int)m_lastPoint];
		Vector3 vector2 = path[(int)m_lastPoint + 1];
		return (vector2 - vector).normalized;
	}

	/// <summary>
	/// Walks dist world units along the path, forward when positive and backward when negative. It
	/// snaps through whole segments point by point, lands partway into the last one, and stops
	/// early at either end of the path.
	/// </summary>
	private void MoveAlongCurve(float dist)
	{
		Vector3[] path = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.Path;
		int num = (int)Mathf.Sign(dist);
		dist *= (float)num;
		float num2 = m_lastPoint - (float)(int)m_lastPoint;
		Vector3 a = TargetPosition();
		// Next point to head for: moving backward from inside a segment targets that segment's own
		// start, otherwise the neighbour one step away. At 3.5 moving back, num3 is 3 and num4 is
		// 4.
		int num3 = ((!(num2 > 0.01f) || num >= 0) ? ((int)m_lastPoint + num) : ((int)m_lastPoint));
		int num4 = num3 - num;
		while (dist > 0f && num3 >= 0 && num3 < path.Length)
		{
			Vector3 vector = path[num3];
			float num5 = Vector3.Distance(vector, a);
			if (dist >= num5)
			{
				dist -= num5;
				m_lastPoint = num3;
				a = path[num3];
				num4 = num3;
				num3 += num;
				continue;
			}
			// What is left is shorter than the gap, so it becomes a fraction of the segment: at
			// 3.5 with 0.2 left on a forward segment of length 1, the index becomes 3.7.
			float num6 = Vector3.Distance(vector, path[num4]);
			m_lastPoint += Mathf.Sign(num3 - num4) * dist / num6;
			dist = 0f;
		}
	}

	/// <summary>
	/// Takes the oldest sample aged 10 to 100 ms and measures the velocity in pixels per second
	/// from it to the cursor, signed by its vertical part. That velocity is scaled like a drag and
	/// split into direction and magnitude. Samples outside the window are dropped, and if none
	/// qualifies the speed is zero.
	/// </summary>
	private void CalculateKineticParams()
	{
		m_kineticSpeed = 0f;
		while (m_mousePosHistory.Count > 0)
		{
			Vector3 vector = m_mousePosHistory.Dequeue();
			float num = Time.time - vector.z;
			if (0.01f <= num && num <= 0.1f)
			{
				Vector2 vector2 = (Vector2)(vector - Input.mousePosition) / num;
				m_kineticSpeed = vector2.magnitude * Mathf.Sign(vector2.y);
				break;
			}
		}
		m_kineticSpeed /= (float)Screen.height / 10f;
		m_kineticDir = Mathf.Sign(m_kineticSpeed);
		m_kineticSpeed = Mathf.Abs(m_kineticSpeed);
	}

	private void Update()
	{
		if (PopupManager.IsPointerOverUI())
		{
			return;
		}
		Vector3[] path = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.Path;
		if (Input.GetKey(KeyCode.A))
		{
			m_lastPoint += 1f;
		}
		if (Input.GetKey(KeyCode.Z))
		{
			m_lastPoint -= 1f;
		}
		if (SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.IsInputAllowed)
		{
			bool mouseButtonDown = Input.GetMouseButtonDown(0);
			// Counts as released on the release frame and on every frame the button is not held.
			bool flag = Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0);
			// Previous minus current, so moving the cursor down gives a positive y, which moves
			// the target forward.
			m_moveDelta = m_mousePrev - Input.mousePosition;
			m_mousePrev = Input.mousePosition;
			if (mouseButtonDown)
			{
				m_moveDelta = Vector3.zero;
				m_swiping = true;
				m_mousePosHistory.Clear();
				m_kineticSpeed = 0f;
				m_scrollTarget = 0f;
			}
			if (m_swiping)
			{
				Vector3 mousePosition = Input.mousePosition;
				mousePosition.z = Time.time;
				m_mousePosHistory.Enqueue(mousePosition);
				if (m_mousePosHistory.Count > 20)
				{
					m_mousePosHistory.Dequeue();
				}
				// Drags are measured in tenths of screen height: on a 1000 px screen, a 50 px drag
				// gives 0.5, times m_targetSpeed.
				float num = (float)Screen.height / 10f;
				float num2 = m_moveDelta.y / num;
				float dist = num2 * m_targetSpeed;
				MoveAlongCurve(dist);
			}
			bool flag2 = false;
			if (flag)
			{
				if (m_swiping)
				{
					// Marks the release frame, so momentum starts moving the target only on the
					// next frame.
					flag2 = true;
					CalculateKineticParams();
				}
				m_swiping = false;
			}
			if (m_kineticSpeed > 0.01f && !flag2)
			{
				MoveAlongCurve(m_kineticDir * m_kineticSpeed * Time.deltaTime);
				m_kineticSpeed = Mathf.SmoothStep(m_kineticSpeed, 0f, Time.deltaTime * 10f);
			}
		}
		if (m_scrollTarget > 0f)
		{
			if (Mathf.Abs(m_scrollTarget - m_lastPoint) > 0.01f)
			{
				m_lastPoint = Mathf.SmoothStep(m_lastPoint, m_scrollTarget, Time.deltaTime * 10f);
			}
			else
			{
				m_scrollTarget = 0f;
			}
		}
		// Soft end 70 points before the last one: past it, momentum is damped and the index eases
		// back. The hard cap is the last point.
		int num3 = path.Length - 70;
		if (m_lastPoint < 1f)
		{
			// Keeps the index at 1 or above so the heading below can read path[index - 1].
			m_lastPoint = 1f;
		}
		if (m_lastPoint >= (float)num3)
		{
			m_kineticSpeed = Mathf.SmoothStep(m_kineticSpeed, 0f, Time.deltaTime * 15f);
			m_lastPoint = Mathf.SmoothStep(m_lastPoint, num3, Time.deltaTime * 15f);
			if (m_lastPoint > (float)(path.Length - 1))
			{
				m_lastPoint = path.Length - 1;
				m_kineticSpeed = 0f;
			}
		}
		m_target.transform.position = TargetPosition();
		m_target.transform.eulerAngles = Quaternion.LookRotation(path[TargetPointIndex] - path[TargetPointIndex - 1]).eulerAngles;
	}

	private void FocusAtLevel(int levelIndex)
	{
		Transform transform = null;
		if (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 0)
		{
			// Branch 0 snaps to a clamped selectable level; branch 1 snaps to a treasure chest,
			// using the index unclamped.
			transform = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels[Mathf.Clamp(levelIndex, 0, SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.SelectableLevels.Count - 1)].transform;
		}
		else if (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 1)
		{
			transform = SingletonMonoBehaviour<TreasureHuntManager, SingletonPolicyBase>.Instance.Chests[levelIndex].transform;
		}
		Vector3[] path = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.Path;
		int num = FindClosestPointOnSpline(transform.position);
		m_lastPoint = num;
		m_target.transform.position = path[num];
		// Clamped so that at index 0 the heading still reads a valid point.
		int num2 = Mathf.Max(0, TargetPointIndex - 1);
		Quaternion rotation = Quaternion.LookRotation(path[TargetPointIndex] - path[num2], Vector3.up);
		m_target.transform.rotation = rotation;
		m_mapCamera.GetComponent<SmoothFollow>().UpdatePosition(true);
		EventManager.SendSimpleEvent(Events.MapFocusChangedImmediately);
	}

	/// <summary>
	/// Linear scan by squared distance; ties keep the lower index, and an empty path returns 0.
	/// </summary>
	private int FindClosestPointOnSpline(Vector3 position)
	{
		int result = 0;
		float num = float.MaxValue;
		Vector3[] path = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.Path;
		for (int i = 0; i < path.Length; i++)
		{
			Vector3 vector = position - path[i];
			if (vector.sqrMagnitude < num)
			{
				num = vector.sqrMagnitude;
				result = i;
			}
		}
		return result;
	}
}
