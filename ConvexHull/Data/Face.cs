/*
 * Represents one hull triangle through three Point references, with helpers for building the hull.
 * It can test whether two faces share exactly two points, step to the next vertex in A→B→C order,
 * find the vertex of another face that is missing from this one, and give a point's signed
 * distance from the face's plane. Two faces are equal when they hold the same three points and
 * have the same normal, so winding order counts.
 */
using System;
using ConvexHull.Nodes;
using TELSALIA;
using UnityEngine;

namespace ConvexHull.Data {
	public class Face {
		#region Properties

		public Point PointA { get; }

		public Point PointB { get; }

		public Point PointC { get; }

		public Vector3 Barycenter => (PointA + PointB + PointC) / 3f;

		/// <summary>
		/// Follows the A, B, C winding, so swapping B and C flips the direction.
		/// </summary>
		Vector3 Normal => Vector3.Cross(PointB - PointA, PointC - PointA)
			.normalized;

		#endregion

		#region Constructors

		public Face(Point _pointA, Point _pointB, Point _pointC) {
			PointA = _pointA;
			PointB = _pointB;
			PointC = _pointC;
		}

		#endregion

		#region Methods

		public bool HasPoint(Point _point) => _point == PointA || _point == PointB || _point == PointC;

		/// <summary>
		/// A face sharing all three points returns false, so only faces meeting along an edge count
		/// as neighbours.
		/// </summary>
		public bool IsNeighborWith(Face _other) {
			int t_commonPoints = 0;
			if (HasPoint(_other.PointA))
				t_commonPoints++;
			if (HasPoint(_other.PointB))
				t_commonPoints++;
			if (HasPoint(_other.PointC))
				t_commonPoints++;
			return t_commonPoints == 2;
		}

		public Point Next(Point _point) {
			if (_point == PointA)
				return PointB;
			if (_point == PointB)
				return PointC;
			if (_point == PointC)
				return PointA;
			throw new ShouldNotHappenedException();
		}

		/// <summary>
		/// Returns the first point of _other, in A, B, C order, that is not on this face, and
		/// throws when all three are shared.
		/// </summary>
		public Point GetExcludedPointFrom(Face _other) {
			if (!HasPoint(_other.PointA))
				return _other.PointA;
			if (!HasPoint(_other.PointB))
				return _other.PointB;
			if (!HasPoint(_other.PointC))
				return _other.PointC;
			throw new ShouldNotHappenedException();
		}

		public Vector3 GetBarycenterPosition() => (PointA + PointB + PointC) / 3f;

		/// <summary>
		/// The normal has unit length, so this is the true signed distance. With A at the origin, a
		/// normal of (0, 1, 0) and a point at (0, 2, 0), it returns 2, and points behind the plane
		/// come out negative.
		/// </summary>
		public float GetDistanceFromPoint(Point _point) {
			return Vector3.Dot(Normal, _point - PointA);
		}

		#endregion

		#region Operators

		public static bool operator ==(Face _left, Face _right) {
			// A null left side equals only a null right side, which avoids calling Equals on null.
			if (ReferenceEquals(_left, null))
				return ReferenceEquals(_right, null);

			return _left.Equals(_right);
		}

		public static bool operator !=(Face _left, Face _right) => !(_left == _right);
		#endregion

		#region Base methods

		public override bool Equals(object _obj) {
			if (_obj is null)
				return false;
			if (ReferenceEquals(this, _obj))
				return true;
			return _obj.GetType() == GetType() && Equals((Face)_obj);
		}

		public bool Equals(Face _other) {
			if (ReferenceEquals(_other, null))
				return false;

			if (ReferenceEquals(this, _other))
				return true;

			// A, B, C and A, C, B hold the same points but have opposite normals, so they are not
			// equal. The Vector3 comparison is approximate.
			return _other.HasPoint(PointA)
				&& _other.HasPoint(PointB)
				&& _other.HasPoint(PointC)
				&& Normal == _other.Normal;
		}

		public override int GetHashCode() => base.GetHashCode();

		public override string ToString() => $"A: {PointA} | B: {PointB} | C: {PointC} | N: {Normal}";
		#endregion
	}
}
