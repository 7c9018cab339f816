using System.Collections.Generic;
using ConvexHull.Nodes;
using TELSALIA.Service;
using UnityEngine;

namespace ConvexHull.Singletons.Interfaces {
	/// <summary>
	/// The point cloud: its generated points, and single points such as the hull's barycenter.
	/// </summary>
	public interface ICloud : IService_G {
		HashSet<Point> InstantiatePoints();

		Point InstantiatePoint(Vector3 _position, PointStatus _pointStatus);
	}
}
