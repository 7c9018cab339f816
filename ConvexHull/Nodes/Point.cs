using UnityEngine;

namespace ConvexHull.Nodes {
	/// <summary>
	/// A cloud point whose colour follows its status; sums and differences of points are positions
	/// in the points root's local space, as CloudMesh draws them.
	/// </summary>
	public class Point : MonoBehaviour {
		#region Fields

		[SerializeField] MeshRenderer m_meshRenderer = null;

		#endregion

		#region Properties

		public PointStatus Status { get; private set; } = PointStatus.IDLE;

		public Color Color => Status switch {
			PointStatus.UNVISITED => Color.white,
			PointStatus.SELECTED => Color.yellow,
			PointStatus.BARYCENTER => Color.magenta,
			PointStatus.INSIDE_HULL => Color.grey,
			PointStatus.DEFINE_HULL => Color.green,
			_ => Color.black,
		};

		Vector3 Position => transform.localPosition;

		#endregion

		#region Methods

		public void SetStatus(PointStatus _status) {
			Status = _status;
			if (m_meshRenderer != null)
				m_meshRenderer.material.color = Color;
		}

		#endregion

		#region Operators

		public static Vector3 operator +(Point _a, Point _b) => _a.Position + _b.Position;

		public static Vector3 operator +(Vector3 _a, Point _b) => _a + _b.Position;

		public static Vector3 operator -(Point _a, Point _b) => _a.Position - _b.Position;

		public override string ToString() => $"{name} {Status} {Position}";

		#endregion
	}
}
