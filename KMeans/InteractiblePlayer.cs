/*
 * Forwards the base class's mouse-down and drag callbacks to two assignable actions, invoked after
 * the base handling; Point assigns both in its Awake.
 */
using System;
using TELSALIA;
using UnityEngine;

namespace KMeans
{
    public class InteractiblePlayer : AbstractInteractibleMouse_G
    {
        public Action OnMouseDownAction { get; set; }
        public Action OnMouseDragAction { get; set; }

        public override void OnMouseDown()
        {
            base.OnMouseDown();
            this.OnMouseDownAction();
        }

        public override void OnMouseDrag()
        {
            base.OnMouseDrag();
            this.OnMouseDragAction();
        }
    }
}
