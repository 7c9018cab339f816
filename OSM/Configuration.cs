using UnityEngine;

namespace OSM {
	public enum NodeStatus { DEFAULT, SELECTED, FINISHED, NOT_SOLVED }

	/// <summary>
	/// Look of the node markers: one material and one scale per NodeStatus, in the enum's order.
	/// </summary>
	[CreateAssetMenu(fileName = "Configuration", menuName = "OSM/Configuration")]
	public class Configuration : ScriptableObject {
		[SerializeField]
		private Material[] m_nodeMaterials = new Material[4];
		[SerializeField]
		private float[] m_nodeScales = { 1.0f, 1.5f, 1.0f, 1.0f };
		[SerializeField]
		private float m_scaleTransitionDuration = 0.25f;

		public float ScaleTransitionDuration => m_scaleTransitionDuration;

		public Material GetNodeMaterial( NodeStatus _status ) => m_nodeMaterials[(int)_status];
		public float GetNodeScale( NodeStatus _status ) => m_nodeScales[(int)_status];
	}
}
