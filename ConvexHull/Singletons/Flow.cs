using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ConvexHull.Data;
using ConvexHull.Nodes;
using ConvexHull.Singletons.Interfaces;
using TELSALIA;
using TELSALIA.Service;
using TELSALIA.Utils;
using UnityEngine;

namespace ConvexHull.Singletons {
	/// <summary>
	/// The ConvexHull project and the IFlow service: builds the cloud's 3D convex hull
	/// incrementally, one change per step so it can be watched, and serves its faces to CloudMesh.
	/// </summary>
	public class Flow : Project_G, IFlow {
		#region Fields

		/// <summary>
		/// Distances within this of a face's plane count as on it, so coplanar points see no face.
		/// </summary>
		const float EPSILON = 1e-4f;

		[SerializeField] float m_stepDuration = 0.25f;

		#endregion

		#region Properties

		public List<Type> Dependencies { get; } = new List<Type> { typeof(ICloud), typeof(ICloudMesh) };

		protected override Project Project => Project.CONVEX_HULL;

		public ReadOnlyArray<Face> ConvexHullFaces => new ReadOnlyArray<Face>(Faces.ToArray());

		// Faces compare by points but hash by reference, so they are kept in a list.
		List<Face> Faces { get; } = new List<Face>();

		List<Point> Points { get; } = new List<Point>();

		/// <summary>
		/// A point at the first tetrahedron's barycenter: strictly inside the hull as it grows, it
		/// orients every face.
		/// </summary>
		Point Barycenter { get; set; } = null;

		Coroutine_G HullCoroutine { get; set; } = null;

		#endregion

		#region Methods

		#region Monobehaviour Callbacks
		protected override void Awake() {
			base.Awake();
			HullCoroutine = new Coroutine_G(BuildHullAsync);
			Services_G.Add<IFlow>(this);
		}

		protected override void OnDestroy() {
			Services_G.Remove<IFlow>(this);
			HullCoroutine.Dispose();
			base.OnDestroy();
		}
		#endregion

		protected override void LoadProjectAfterExplanation() {
			base.LoadProjectAfterExplanation();
			Services_G.Get<ICloudMesh>().StartDrawMeshCoroutine();
			HullCoroutine.StartCoroutine();
		}

		protected override void UnloadProject() {
			base.UnloadProject();
			HullCoroutine.StopCoroutine();
			Services_G.Get<ICloudMesh>()?.StopDrawMeshCoroutine();
		}

		WaitForSeconds Step() => new WaitForSeconds(m_stepDuration);

		/// <summary>
		/// Steps: the cloud (UNVISITED), the first tetrahedron (SELECTED) and its BARYCENTER, then
		/// each other point, found INSIDE_HULL or added to the hull; hull vertices end DEFINE_HULL.
		/// </summary>
		IEnumerator BuildHullAsync() {
			Faces.Clear();
			Points.Clear();
			Points.AddRange(Services_G.Get<ICloud>().InstantiatePoints());
			Debug.Log($"ConvexHull > {Points.Count} points");
			yield return Step();

			Point[] t_tetrahedron = FindTetrahedron();
			if (t_tetrahedron == null) {
				Debug.LogError("ConvexHull > The points are flat: they have no 3D hull");
				yield break;
			}

			ICloudMesh t_mesh = Services_G.Get<ICloudMesh>();
			t_mesh.RefreshMesh(true);
			Vector3 t_barycenter = (t_tetrahedron[0] + t_tetrahedron[1] + t_tetrahedron[2] + t_tetrahedron[3]) / 4f;
			Barycenter = Services_G.Get<ICloud>().InstantiatePoint(t_barycenter, PointStatus.BARYCENTER);
			foreach (Point t_point in t_tetrahedron)
				t_point.SetStatus(PointStatus.SELECTED);
			AddFace(t_tetrahedron[0], t_tetrahedron[1], t_tetrahedron[2]);
			AddFace(t_tetrahedron[0], t_tetrahedron[1], t_tetrahedron[3]);
			AddFace(t_tetrahedron[0], t_tetrahedron[2], t_tetrahedron[3]);
			AddFace(t_tetrahedron[1], t_tetrahedron[2], t_tetrahedron[3]);
			Debug.Log($"ConvexHull > Tetrahedron, barycenter {Barycenter}");
			yield return Step();

			foreach (Point t_point in Points.Where(_p => _p.Status == PointStatus.UNVISITED).ToList()) {
				AddPoint(t_point);
				Debug.Log($"ConvexHull > {t_point}: {Faces.Count} faces");
				yield return Step();
			}

			foreach (Point t_point in Points)
				t_point.SetStatus(Faces.Exists(_f => _f.HasPoint(t_point)) ? PointStatus.DEFINE_HULL : PointStatus.INSIDE_HULL);
			Debug.Log($"ConvexHull > Hull done: {Points.Count(_p => _p.Status == PointStatus.DEFINE_HULL)} DEFINE_HULL, {Points.Count(_p => _p.Status == PointStatus.INSIDE_HULL)} INSIDE_HULL, {Faces.Count} faces");
			// One more step lets the mesh draw the final colours before it is left clean.
			yield return Step();
			t_mesh.RefreshMesh(false);
		}

		/// <summary>
		/// Four points that are not coplanar, or null when the cloud is flat.
		/// </summary>
		Point[] FindTetrahedron() {
			if (Points.Count < 4)
				return null;
			Point t_a = Points[0];
			Point t_b = Points.Find(_p => (_p - t_a).sqrMagnitude > EPSILON);
			if (t_b == null)
				return null;
			Point t_c = Points.Find(_p => Vector3.Cross(t_b - t_a, _p - t_a).sqrMagnitude > EPSILON);
			if (t_c == null)
				return null;
			Vector3 t_normal = Vector3.Cross(t_b - t_a, t_c - t_a).normalized;
			Point t_d = Points.Find(_p => Mathf.Abs(Vector3.Dot(t_normal, _p - t_a)) > EPSILON);
			return t_d == null ? null : new[] { t_a, t_b, t_c, t_d };
		}

		/// <summary>
		/// Winds the face so that the barycenter is behind it.
		/// </summary>
		void AddFace(Point _a, Point _b, Point _c) {
			Face t_face = new Face(_a, _b, _c);
			Faces.Add(t_face.GetDistanceFromPoint(Barycenter) > 0f ? new Face(_a, _c, _b) : t_face);
		}

		/// <summary>
		/// A point behind or on every face is inside. Otherwise the faces it sees are replaced by
		/// faces joining it to their horizon edges, and hull points left on no face fall inside.
		/// </summary>
		void AddPoint(Point _point) {
			List<Face> t_seen = Faces.FindAll(_f => _f.GetDistanceFromPoint(_point) > EPSILON);
			if (t_seen.Count == 0) {
				_point.SetStatus(PointStatus.INSIDE_HULL);
				return;
			}

			// An edge of a seen face is on the horizon when no other seen face shares it.
			List<(Point, Point)> t_horizon = new();
			foreach (Face t_face in t_seen)
				foreach (Point t_start in new[] { t_face.PointA, t_face.PointB, t_face.PointC }) {
					Point t_end = t_face.Next(t_start);
					if (!t_seen.Exists(_f => !ReferenceEquals(_f, t_face) && _f.HasPoint(t_start) && _f.HasPoint(t_end)))
						t_horizon.Add((t_start, t_end));
				}

			Faces.RemoveAll(_f => t_seen.Exists(_s => ReferenceEquals(_s, _f)));
			foreach ((Point t_start, Point t_end) in t_horizon)
				AddFace(t_start, t_end, _point);
			_point.SetStatus(PointStatus.SELECTED);
			foreach (Point t_point in Points)
				if (t_point.Status == PointStatus.SELECTED && !Faces.Exists(_f => _f.HasPoint(t_point)))
					t_point.SetStatus(PointStatus.INSIDE_HULL);
		}

		#endregion
	}
}
