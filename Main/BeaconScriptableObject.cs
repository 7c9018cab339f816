using TELSALIA;
using UnityEngine;

namespace Main
{
    [CreateAssetMenu(fileName = "BeaconScriptableObject", menuName = "Main/BeaconScriptableObject", order = 1)]
    public class BeaconScriptableObject : ScriptableObject
    {
        /// <summary>
        /// Starts unset, distinct from EXIT (no project), which hides the marker in the browser build.
        /// </summary>
        public Project m_project = Project.INVALID;
        public string m_description;
        /// <summary>
        /// Not read by the marker, which only shows m_description.
        /// </summary>
        public string m_descriptionFr;
        public int m_year;
    }
}
