// Stands in for the SplineBend road-bending tool: only the spline between the piece's two marker children, no mesh bending.
using UnityEngine;

public class SplineBendMarker
{
	public Vector3[] subPoints = new Vector3[0];
}

public class SplineBend : MonoBehaviour
{
	const int pointsPerPiece = 16;

	public SplineBendMarker[] markers = new SplineBendMarker[0];

	void Awake() { UpdateNow(); }

	// markers[0].subPoints: cubic Hermite curve in the piece's local space from child 0 to child 1,
	// leaving and arriving along each marker's forward direction.
	public void UpdateNow()
	{
		if (transform.childCount < 2) return;
		Transform m0 = transform.GetChild(0), m1 = transform.GetChild(1);
		Vector3 p0 = m0.localPosition, p1 = m1.localPosition;
		float length = Vector3.Distance(p0, p1);
		Vector3 t0 = m0.localRotation * Vector3.forward * length;
		Vector3 t1 = m1.localRotation * Vector3.forward * length;
		Vector3[] points = new Vector3[pointsPerPiece];
		for (int i = 0; i < pointsPerPiece; ++i)
		{
			float s = i / (float)(pointsPerPiece - 1), s2 = s * s, s3 = s2 * s;
			points[i] = (2 * s3 - 3 * s2 + 1) * p0 + (s3 - 2 * s2 + s) * t0 + (-2 * s3 + 3 * s2) * p1 + (s3 - s2) * t1;
		}
		markers = new SplineBendMarker[] { new SplineBendMarker { subPoints = points }, new SplineBendMarker() };
	}
}
