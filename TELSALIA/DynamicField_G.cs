/*
 * Shows one of two UI objects. The default field appears when the entry text is empty, and the
 * entry field appears otherwise. Start sends the entry text set in the inspector through SetEntry,
 * so the right field is visible from the first frame.
 */
using TMPro;
using UnityEngine;

namespace TELSALIA
{
    public class DynamicField_G : MonoBehaviour
    {
        [SerializeField]
        protected GameObject m_defaultField;
        [SerializeField]
        protected TextMeshProUGUI m_defaultText;

        [SerializeField]
        protected GameObject m_entryField;
        [SerializeField]
        protected TextMeshProUGUI m_entryText;

        protected virtual void Awake()
        {

        }

        protected virtual void Start()
        {
            SetEntry(m_entryText.text);
        }

        /// <summary>
        /// Changes only the placeholder text. Which field is visible stays the same.
        /// </summary>
        public void SetDefaultEntry(string _text)
        {
            m_defaultText.text = _text;
        }

        public string GetEntry()
        {
            return m_entryText.text;
        }

        /// <summary>
        /// Dtermine la valeur de l'entre.
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_emptyIsDefault">Si vrai, met le texte user  valeur par dfaut si la valeur d'entre est vide.</param>
        public void SetEntry(string _text, bool _emptyIsDefault = true)
        {
            m_entryText.text = _text;

            UpdateShowField(_emptyIsDefault);
        }

        /// <summary>
        /// With _emptyIsDefault false, an empty entry still shows the entry field. For example,
        /// SetEntry("") shows the default field, but SetEntry("", false) shows an empty entry
        /// field.
        /// </summary>
        private void UpdateShowField(bool _emptyIsDefault = true)
        {
            bool isDefault = _emptyIsDefault && string.IsNullOrEmpty(GetEntry());

            m_defaultField.SetActive(isDefault);
            m_entryField.SetActive(!isDefault);
        }
    }
}
