/*
 * Destroys its own GameObject immediately on Start, in edit mode as well as play mode because of
 * ExecuteInEditMode.
 */
using UnityEngine;

namespace TELSALIA
{
    [ExecuteInEditMode]
    public class SelfDestroy_G : MonoBehaviour
    {
        #region Private API

        void Start()
        {
            DestroyImmediate(gameObject);
        }

        #endregion
    }
}
