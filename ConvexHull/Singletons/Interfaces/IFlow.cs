using ConvexHull.Data;
using TELSALIA.Service;

namespace ConvexHull.Singletons.Interfaces {
	public interface IFlow : IService_G {
		/// <summary>
		/// The hull's current faces, each oriented with the hull's inside behind it.
		/// </summary>
		ReadOnlyArray<Face> ConvexHullFaces { get; }
	}
}
