/*
 * Component with an empty body that adds nothing to MonoBehaviour.
 */
using TELSALIA;
using UnityEngine;

namespace Portal
{
    public class World : MonoBehaviour
    {
        #region Mono
        #endregion
    }
}
