/*
 * Models one data point: a NavMesh agent that wanders randomly while data movement is allowed, a
 * line drawn to its current centroid, and a color that eases toward that centroid's color.
 * FlowManager sets CurrentBarycenter from GetNearestBarycenter, and the per-frame code here reads
 * that property. The point can also be dragged across the ground plane with the mouse through its
 * InteractiblePlayer. It looks up IFlowManagerService in Start, so the flow manager must already
 * be registered by then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELSALIA;
using TELSALIA.Service;
using TELSALIA.Utils;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

namespace KMeans
{
    public class Point : MonoBehaviour
    {
        //
        // Fields
        //

        [SerializeField] private NavMeshAgent m_navMeshAgent;
        
        /// <summary>
        /// Maximum offset on X and Z for each random wander target; for example, 2 gives targets up
        /// to 2 units away on each axis.
        /// </summary>
        [SerializeField] private float m_destinationRange = default;

        [SerializeField] private List<Renderer> m_renderers = default;


        [SerializeField] private LineRenderer m_lineRenderer = default;

        [SerializeField] private InteractiblePlayer m_interactiblePlayer = default;
        
        //
        // Properties
        //
        
        private LineRenderer LineRenderer => m_lineRenderer;

        public Barycenter CurrentBarycenter { get; set; } = default;

        private Vector3 Offset { get; set; } = default;
        
        //
        // Methods
        //
        
        private void Awake()
        {
            // InteractiblePlayer invokes these actions without a null check, so this wiring must
            // exist before any click; OnDestroy unhooks it.
            this.m_interactiblePlayer.OnMouseDownAction += this.OnMouseDownHandler;
            this.m_interactiblePlayer.OnMouseDragAction += this.OnMouseDragHandler;
        }

        private void Start()
        {
            this.StartCoroutine(this.ChangeColorAsync());

            this.StartCoroutine(this.MoveAsync());
        }

        private IEnumerator MoveAsync()
        {
            var flowManager = Services_G.Get<IFlowManagerService>();
            // Setting the destination to the current position keeps the agent still until movement
            // is allowed.
            this.m_navMeshAgent.destination = this.transform.position;
            for (;;)
            {
                if (flowManager.CanDataMove == false)
                {
                    // While frozen, the destination follows the current position every frame, so
                    // the agent holds still even after the point is dragged.
                    this.m_navMeshAgent.destination = this.transform.position;
                    yield return null;
                    continue;
                }
                    
                // A new target is drawn when the agent has no path or is within 0.1 of its
                // destination.
                if (this.m_navMeshAgent.hasPath == false || Vector3.Distance(this.m_navMeshAgent.destination, this.transform.position) < 0.1f)
                {
                    var randomOffset = new Vector3(
                        Random.Range(-this.m_destinationRange, this.m_destinationRange), 
                        0,
                        Random.Range(-this.m_destinationRange, this.m_destinationRange));
                    this.m_navMeshAgent.destination = this.transform.position + randomOffset;
                }
                yield return null;
            }
        }

        private void OnDestroy()
        {
            this.m_interactiblePlayer.OnMouseDownAction -= this.OnMouseDownHandler;
            this.m_interactiblePlayer.OnMouseDragAction -= this.OnMouseDragHandler;
        }

        private void Update()
        {
            // With no centroid both ends are the same, so the line has zero length and shows
            // nothing.
            if (this.CurrentBarycenter == null)
            {
                this.LineRenderer.SetPositions(new []
                {
                    this.LineRenderer.transform.position, 
                    this.LineRenderer.transform.position,
                });
            }
            else
            {
                this.LineRenderer.SetPositions(new []
                {
                    this.LineRenderer.transform.position, 
                    this.CurrentBarycenter.LineRendererHook,
                });
            }
        }

        private static Color DEFAULT_COLOR = Color.grey;

        private Color CurrentColor { get; set; } = DEFAULT_COLOR;

        private IEnumerator ChangeColorAsync()
        {
            var colorVelocity = Vector3.zero;
            for (;;)
            {
                var targetColor = this.CurrentBarycenter == null ?  DEFAULT_COLOR : this.CurrentBarycenter.Color;
                // SmoothDamp over RGB with a 0.1 second smooth time; colorVelocity keeps the
                // damping state across frames. The three-component Color constructor sets alpha to
                // 1.
                var c = Vector3.SmoothDamp(this.CurrentColor.ToVector3(), targetColor.ToVector3(), ref colorVelocity, 0.1f);
                var newColor = new Color(c.x, c.y, c.z);
                // Renderer.material gives each renderer its own material instance, so every point
                // is tinted independently.
                this.m_renderers.ForEach(_x => _x.material.color = newColor);
                this.CurrentColor = newColor;
                yield return null;
            }
            
        }

        /// <summary>
        /// Linear scan over all centroids; the list must not be empty because element 0 is read
        /// first. Only a strictly smaller distance replaces the current choice, so ties keep the
        /// earlier entry: distances 3, 2, 2 pick index 1.
        /// </summary>
        public Barycenter GetNearestBarycenter(List<Barycenter> _barycenters)
        {
            var nearestBarycenter = _barycenters[0];
            var minDistance = this.GetDistanceFrom(nearestBarycenter);
            var barycentersCount = _barycenters.Count;
            for (var index = 1; index < barycentersCount; index++)
            {
                var d = this.GetDistanceFrom(_barycenters[index]);
                if (d >= minDistance)
                {
                    continue;
                }

                nearestBarycenter = _barycenters[index];
                minDistance = d;
            }
            
            return nearestBarycenter;
        }
        
        private float GetDistanceFrom(Barycenter _barycenter)
        {
            return this.transform.Distance(_barycenter.transform);
        }

        private void OnMouseDownHandler()
        {
            var mouseDownRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            var plane = new Plane(Vector3.up, Vector3.zero);
            // Raycast against the horizontal plane at y = 0. Offset records where the point was
            // grabbed, so dragging does not snap its center to the cursor.
            if (plane.Raycast(mouseDownRay, out var enter))
            {
                this.Offset = this.gameObject.transform.position - mouseDownRay.GetPoint(enter);
            }
        }

        private void OnMouseDragHandler()
        {
            var mouseDownRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            var plane = new Plane(Vector3.up, Vector3.zero);
            if (plane.Raycast(mouseDownRay, out var enter))
            {
                // The point follows the cursor's hit point plus that offset; a ray that misses the
                // plane leaves the point in place.
                this.transform.position = mouseDownRay.GetPoint(enter) + this.Offset;
            }
        }
    }
}
