/*
 * Marks its object in Awake so scene loads do not destroy it.
 */
using UnityEngine;

namespace TELSALIA
{
    public class DontDestroyOnLoad_G : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(this);
        }
    }
}
