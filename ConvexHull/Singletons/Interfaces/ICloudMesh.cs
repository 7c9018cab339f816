using TELSALIA.Service;

namespace ConvexHull.Singletons.Interfaces {
	/// <summary>
	/// The hull's mesh, redrawn from IFlow's faces every frame while refreshed.
	/// </summary>
	public interface ICloudMesh : IService_G {
		void RefreshMesh(bool _value);

		void StartDrawMeshCoroutine();

		void StopDrawMeshCoroutine();
	}
}
