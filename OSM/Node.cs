/*
 * Defines NodeID, a string wrapper keying map nodes, and Node, a clickable marker whose left click
 * fires OnNodeClicked_Evt with its ID. Node shows or hides itself on two events and swaps material
 * by status. Each visibility or status change restarts ScaleCoroutine, which animates the scale
 * toward the value for the current state.
 */
using TELSALIA.Events;
using TELSALIA.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OSM {
	/// <summary>
	/// Default struct equality compares the ID strings, so NodeIDs built from equal strings are
	/// equal.
	/// </summary>
	public struct NodeID {
		private string ID;
		public NodeID(string _id) {
			ID = _id;
		}

		public override string ToString() {
			return ID;
		}
	}

	public class Node : TELSALIA.AbstractInteractibleMouse_G {
		#region Preset
		[SerializeField]
		private Configuration m_configuration;
		[SerializeField]
		private MeshRenderer m_meshRenderer;
		#endregion

		#region Properties
		private bool m_isVisible = true;

		public NodeID NodeID { get; set; }

		private Coroutine_G ScaleCoroutine { get; set; }

		/// <summary>
		/// Restarts the scale animation so it heads for the new target.
		/// </summary>
		private bool IsVisible {
			get {
				return m_isVisible;
			}
			set {
				m_isVisible = value;
				ScaleCoroutine.StartCoroutine();
			}
		}

		private NodeStatus m_status;
		private NodeStatus Status {
			get {
				return m_status;
			}
			// Changing status swaps the material and restarts the animation, since the target
			// scale depends on status.
			set {
				m_status = value;
				m_meshRenderer.sharedMaterial = m_configuration.GetNodeMaterial(Status);

				ScaleCoroutine.StartCoroutine();
			}
		}
		#endregion

		#region Monobehavior
		private void Awake() {
			Singleton_G<EventSystem_G<OnNodesSelected_Evt>>.Instance.RegisterListener(SetNodeVisible_Rcv);
			Singleton_G<EventSystem_G<HideNoThroughNodes_Evt>>.Instance.RegisterListener(HideNoThroughNodes_Rcv);

			ScaleCoroutine = new Coroutine_G(ScaleAsync);
			ScaleCoroutine.StartCoroutine();
		}

		private void OnDestroy() {
			ScaleCoroutine?.Dispose();

			Singleton_G<EventSystem_G<OnNodesSelected_Evt>>.Instance.UnregisterListener(SetNodeVisible_Rcv, true);
			Singleton_G<EventSystem_G<HideNoThroughNodes_Evt>>.Instance.UnregisterListener(HideNoThroughNodes_Rcv, true);
		}
		#endregion

		#region Transition
		/// <summary>
		/// The target is read once at start. While the node is SELECTED, the transition repeats
		/// from the current scale. The final line snaps to the target, because the lerp stops short
		/// of t = 1.
		/// </summary>
		private IEnumerator ScaleAsync() {
			float scaleTarget = IsVisible ? m_configuration.GetNodeScale(Status) : 0.0f;

			do {
				Vector3 start = transform.localScale;

				float t = 0.0f;
				while(t < 1.0f) {
					transform.localScale = Vector3.Lerp(start, Vector3.one * scaleTarget, t);

					yield return null;
					t += Time.deltaTime / m_configuration.ScaleTransitionDuration;
				}

				yield return null;
			} while(Status == NodeStatus.SELECTED);

			transform.localScale = Vector3.one * scaleTarget;
		}
		#endregion

		#region Event receivers
		private void SetNodeVisible_Rcv( OnNodesSelected_Evt _data ) {
			// Only the selection's two endpoints stay visible.
			IsVisible = _data.From.Equals(NodeID) || _data.To.Equals(NodeID);
		}

		private void HideNoThroughNodes_Rcv( HideNoThroughNodes_Evt _data ) {
			// Nodes absent from NeighborMapping are hidden.
			IsVisible = _data.NeighborMapping.ContainsKey(NodeID);
		}
		#endregion

		#region Node status
		public void Select() {
			Status = NodeStatus.SELECTED;
		}

		public void Finish( bool _success ) {
			Status = _success ? NodeStatus.FINISHED : NodeStatus.NOT_SOLVED;
		}
		#endregion

		#region Action
		protected override void OnLeftMouseClick() {
			base.OnLeftMouseClick();
			EventSystem_G.FireEvent(new OnNodeClicked_Evt(NodeID), true);
		}
		#endregion
	}
}
