/*
 * Builds a random cloud of Point objects, either spread inside a cube or inside a spherical shell,
 * and registers itself with the Services_G registry as ICloud from Awake until OnDestroy.
 * InstantiatePoints picks the generator from m_shape. Each generator keeps drawing random
 * positions until m_pointNumber distinct ones exist, and creates a point for each through
 * InstantiatePoint with UNVISITED status. CUSTOM_MESH and any other shape throw
 * NotHandledException.
 */
using System;
using System.Collections.Generic;
using ConvexHull.Data;
using ConvexHull.Nodes;
using ConvexHull.Singletons.Interfaces;
using TELSALIA;
using TELSALIA.Service;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ConvexHull {
	public class CloudController : MonoBehaviour, ICloud, IService_G {
		#region Fields

		[Header("Generation")]
		[SerializeField, Range(3, 150)] int m_pointNumber = 0;
		/// <summary>
		/// Sets the half-width of the cube and the outer radius of the sphere, so 5 gives
		/// coordinates in [-5, 5] or radii in [2, 5].
		/// </summary>
		[SerializeField, Range(1f, 10f)] float m_maxPointRange = 0f;
		[SerializeField] Point m_pointPrefab = null;
		[SerializeField] Transform m_pointsRoot = null;
		[SerializeField] Shape m_shape = Shape.CUBE;

		#endregion

		#region Properties

		List<Type> IService_G.Dependencies { get; } = new List<Type>();

		#endregion

		#region Methods

		#region Monobehaviour Callbacks
		void Awake() => Services_G.Add<ICloud>(this);

		void OnDestroy() => Services_G.Remove<ICloud>(this);
		#endregion

		public Point InstantiatePoint(Vector3 _position, PointStatus _pointStatus) {
			// The point is parented under m_pointsRoot, so the position below is relative to that
			// root, which is the same space CloudMesh reads through localPosition.
			Point t_point = Object.Instantiate(m_pointPrefab, m_pointsRoot);
			// Reusing the prefab's name drops the "(Clone)" suffix that Unity appends to
			// instantiated objects.
			t_point.name = m_pointPrefab.name;
			t_point.transform.localPosition = _position;
			t_point.gameObject.SetActive(true);
			t_point.SetStatus(_pointStatus);
			return t_point;
		}

		HashSet<Point> ICloud.InstantiatePoints() {
			HashSet<Point> t_generatedPoints;
			switch (m_shape) {
				case Shape.CUBE:
					t_generatedPoints = GenerateCubeShape();
					break;
				case Shape.SPHERE:
					t_generatedPoints = GenerateSphereShape();
					break;
				case Shape.CUSTOM_MESH:
					throw new NotHandledException();
				default:
					throw new NotHandledException();
			}

			return t_generatedPoints;
		}

		HashSet<Point> GenerateCubeShape() {
			HashSet<Point> t_points = new();
			HashSet<Vector3> t_positions = new();
			while (t_points.Count < m_pointNumber) {
				float t_x = UnityEngine.Random.Range(-m_maxPointRange, m_maxPointRange);
				float t_y = UnityEngine.Random.Range(-m_maxPointRange, m_maxPointRange);
				float t_z = UnityEngine.Random.Range(-m_maxPointRange, m_maxPointRange);
				Vector3 t_position = new(t_x, t_y, t_z);

				// Each point is a new object, so the Point set cannot catch repeated coordinates;
				// this exact Vector3 check skips them instead.
				if (t_positions.Contains(t_position))
					continue;

				t_positions.Add(t_position);
				t_points.Add(InstantiatePoint(t_position, PointStatus.UNVISITED));
			}

			return t_points;
		}

		HashSet<Point> GenerateSphereShape() {
			HashSet<Point> t_points = new();
			HashSet<Vector3> t_positions = new();
			while (t_points.Count < m_pointNumber) {
				// Theta is the polar angle from +z and phi is the azimuth, which matches the
				// spherical-to-Cartesian conversion below.
				float t_theta = UnityEngine.Random.Range(0f, Mathf.PI);
				float t_phi = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
				// The lower bound of 0.4 times the range leaves the centre empty; a range of 10
				// gives radii from 4 to 10.
				float t_r = UnityEngine.Random.Range(m_maxPointRange * 0.4f, m_maxPointRange);

				float t_x = t_r * Mathf.Cos(t_phi) * Mathf.Sin(t_theta);
				float t_y = t_r * Mathf.Sin(t_phi) * Mathf.Sin(t_theta);
				float t_z = t_r * Mathf.Cos(t_theta);

				Vector3 t_position = new(t_x, t_y, t_z);

				if (t_positions.Contains(t_position))
					continue;

				t_positions.Add(t_position);
				t_points.Add(InstantiatePoint(t_position, PointStatus.UNVISITED));
			}

			return t_points;
		}

		#endregion
	}
}
