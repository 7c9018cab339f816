/*
 * A MonoBehaviour whose Awake, Start and Update hooks are all empty, so attaching it adds no
 * behaviour.
 */
using TMPro;
using UnityEngine;

namespace Invalid
{
    public class TextMeshProInteractible_G : MonoBehaviour
    {
        #region Unity API

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }
        #endregion
    }
}
