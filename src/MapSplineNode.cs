/*
 * Runs in edit mode as well; keeps a spline reference and a cached position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapSplineNode : MonoBehaviour
{
	private MapSpline m_mapSpline;

	private Vector3 m_lastPosition;
}
