/*
 * Any collider entering this trigger broadcasts a colour style change using the style set on this
 * component.
 */
using TELSALIA;
using TELSALIA.Events;
using TELSALIA.Input;
using UnityEngine;

namespace Main
{ 
    public class OrbListener : MonoBehaviour
    {
        [SerializeField]
        private ColorStyle m_colorStyle;
        void OnTriggerEnter(Collider _other)
        {
            EventSystem_G.FireEvent(new ChangeColorStyle_Evt(m_colorStyle));
        }
    }
}
