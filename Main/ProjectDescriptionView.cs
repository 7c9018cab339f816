/*
 * Shows one line of text for a project when a show event arrives and hides it on the hide event;
 * the text starts hidden. Listeners are added in Awake and removed in OnDestroy, so a destroyed
 * view receives no events.
 */
using TELSALIA.Events;
using TMPro;
using UnityEngine;

namespace Main
{
    /// <summary>
    /// Shows the description of the beacon the character stands at, and hides it when it leaves.
    /// </summary>
    public class ProjectDescriptionView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_text;

        private void Awake()
        {
            m_text.gameObject.SetActive(false);
            EventSystem_G<ShowProjectDescription_Evt>.Instance.RegisterListener(ShowProjectDescription_Rcv);
            EventSystem_G<HideProjectDescription_Evt>.Instance.RegisterListener(HideProjectDescription_Rcv);
        }

        private void OnDestroy()
        {
            EventSystem_G<HideProjectDescription_Evt>.Instance.UnregisterListener(HideProjectDescription_Rcv);
            EventSystem_G<ShowProjectDescription_Evt>.Instance.UnregisterListener(ShowProjectDescription_Rcv);
        }

        private void ShowProjectDescription_Rcv(ShowProjectDescription_Evt _data)
        {
            // EXIT shows only its description; any other project reads as its display name, the
            // year in brackets, a colon and the description.
            m_text.text = _data.Project == TELSALIA.Project.EXIT ? _data.Description : $"{Utils.GetDisplayName(_data.Project)} ({_data.Year}): {_data.Description}";
            m_text.gameObject.SetActive(true);
        }

        private void HideProjectDescription_Rcv() => m_text.gameObject.SetActive(false);
    }
}
