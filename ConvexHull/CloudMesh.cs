/*
 * Turns the convex hull faces held by the IFlow service into a renderable triangle mesh. Awake
 * creates the Mesh, assigns it to the MeshFilter and builds the coroutine wrapper that
 * StartDrawMeshCoroutine and StopDrawMeshCoroutine control. While running, the coroutine checks
 * IsDirty every frame, and when it is set it clears the vertex, triangle and colour buffers,
 * refills them and pushes them to the Mesh. Each face gets three vertices of its own, so colours
 * and normals stay per face.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ConvexHull.Data;
using ConvexHull.Nodes;
using ConvexHull.Singletons;
using ConvexHull.Singletons.Interfaces;
using TELSALIA.Service;
using TELSALIA.Utils;
using UnityEngine;

namespace ConvexHull {
	public class CloudMesh : MonoBehaviour, ICloudMesh, IService_G {
		#region Fields

		[SerializeField] MeshFilter m_meshFilter = null;
		[SerializeField] MeshRenderer m_meshRenderer = null;

		#endregion

		#region Properties

		public List<Type> Dependencies { get; } = new List<Type>();

		Mesh HullMesh { get; set; } = null;

		List<Vector3> Vertices { get; set; } = new List<Vector3>();

		List<int> Triangles { get; set; } = new List<int>();

		List<Color> Colors { get; set; } = new List<Color>();

		Coroutine_G DrawMeshCoroutine { get; set; } = null;

		/// <summary>
		/// Nothing resets this after drawing, so the mesh is rebuilt every frame until
		/// RefreshMesh(false) is called.
		/// </summary>
		bool IsDirty { get; set; } = false;

		#endregion

		#region Methods

		#region Monobehaviour Callbacks
		void Awake() {
			// This must exist before either coroutine method on ICloudMesh is called, because both
			// dereference it.
			DrawMeshCoroutine = new Coroutine_G(DrawMeshAsync);
			HullMesh = new Mesh();
			m_meshFilter.mesh = HullMesh;
			Services_G.Add<ICloudMesh>(this);
		}

		void OnDestroy() => Services_G.Remove<ICloudMesh>(this);
		#endregion

		void ICloudMesh.RefreshMesh(bool _value) => IsDirty = _value;

		void ICloudMesh.StartDrawMeshCoroutine() => DrawMeshCoroutine.StartCoroutine();

		void ICloudMesh.StopDrawMeshCoroutine() => DrawMeshCoroutine.StopCoroutine();

		IEnumerator DrawMeshAsync() {
			while (true) {
				if (IsDirty)
					DrawMesh();
				yield return null;
			}
		}

		void DrawMesh() {
			// Returning before ClearMesh leaves the last built mesh on screen when no IFlow is
			// registered.
			if (!Services_G.Has<IFlow>())
				return;
			ClearMesh();
			ReadOnlyArray<Face> t_faces = Services_G.Get<IFlow>().ConvexHullFaces;
			foreach (Face t_face in t_faces) {
				AddTriangle(t_face.PointA, t_face.PointB, t_face.PointC);
				AddTriangleColor(t_face.PointA.Color, t_face.PointB.Color, t_face.PointC.Color);
			}

			ApplyMesh();
		}

		void ClearMesh() {
			// Clearing the Mesh first drops its old triangle indices, so a shorter vertex list set
			// in ApplyMesh cannot leave indices pointing past its end.
			HullMesh.Clear();
			Vertices.Clear();
			Triangles.Clear();
			Colors.Clear();
		}

		void ApplyMesh() {
			HullMesh.SetVertices(Vertices);
			// Vertices are set first because Unity checks triangle indices against the current
			// vertex count.
			HullMesh.SetTriangles(Triangles, 0);
			HullMesh.SetColors(Colors.ToArray());
			HullMesh.RecalculateNormals();
		}

		void AddTriangle(Point _p1, Point _p2, Point _p3) {
			// Vertices are not shared between faces, so the second face starts at index 3 and adds
			// triangle 3, 4, 5. The A, B, C order decides which side faces outward.
			int t_index = Vertices.Count;
			Vertices.Add(_p1.transform.localPosition);
			Vertices.Add(_p2.transform.localPosition);
			Vertices.Add(_p3.transform.localPosition);
			Triangles.Add(t_index);
			Triangles.Add(t_index + 1);
			Triangles.Add(t_index + 2);
		}

		void AddTriangleColor(Color _c1, Color _c2, Color _c3) {
			Colors.Add(_c1);
			Colors.Add(_c2);
			Colors.Add(_c3);
		}

		#endregion
	}
}
