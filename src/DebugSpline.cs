/*
 * In edit mode, draws spheres at the children of this object and of add, and a spline gizmo
 * through those points in that order.
 */
using UnityEngine;

public class DebugSpline : MonoBehaviour
{
	public Transform[] main;
	public Transform[] left;
	public Transform add;

	Vector3[] p;

	void OnDrawGizmos()
	{
		if(Application.isPlaying)
		{
			return;
		}

		main = GetComponentsInChildren<Transform>();
		left = add.GetComponentsInChildren<Transform>();
		float radius = 0.1f;
		// The length is reduced by two because index 0 of each list, the root's own Transform, is
		// skipped.
		p = new Vector3[main.Length + left.Length - 2];

		for (int n = 1; n < main.Length; n++)
		{
			p[n - 1] = main[n].position;
			Gizmos.DrawSphere(p[n - 1], radius);
		}

		for (int n = 1; n < left.Length; n++)
		{
			p[n + main.Length - 2] = left[n].position;
			Gizmos.DrawSphere(p[n + main.Length - 2], radius);
		}

		LTSpline c = new LTSpline(p);
		c.gizmoDraw();
	}
}
