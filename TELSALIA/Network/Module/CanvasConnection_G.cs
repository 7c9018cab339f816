/*
 * Names the connection canvas "CONNECTION", the name ConnectionManager_G uses to show and hide it.
 */
using TELSALIA.UI;
using UnityEngine;

namespace TELSALIA.Network.Module
{
    public class CanvasConnection_G : CanvasController_G
    {
        // FIELDS
        //====================================
        public const string CONNECTION = "CONNECTION";
        public override string CanvasName => CONNECTION;
    }
}
