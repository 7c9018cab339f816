/*
 * Debug overlay that shows a frame-time readout and keyed log lines in two TextMeshPro texts.
 * Static AddLog and RemoveLog let any code write to a shared dictionary. Each LateUpdate rebuilds
 * the log text in sorted key order, counts down timed entries and removes those that reach zero.
 * FixedUpdate formats the frame time measured in LateUpdate. Static helpers also write marker
 * messages to the Unity console.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using TELSALIA.Input;
using TELSALIA.Context.API;

namespace TELSALIA
{
    public class Debug_G : MonoBehaviour
    {
        #region Private API

        void Start()
        {
            // The handler is registered before listening starts, and OnDestroy undoes both steps
            // in reverse order.
            CombinaisonsController.RegisterOnStart(KeyCode.F9, PauseGame);
            CombinaisonsController.StartListening();
        }

        void OnDestroy()
        {
            CombinaisonsController.StopListening();
            CombinaisonsController.UnregisterOnStart(KeyCode.F9, PauseGame);
        }

        void PauseGame(CombinationData_G _data)
        {
        }

        void LateUpdate()
        {
            // Unscaled time keeps the readout meaningful when Time.timeScale changes.
            DeltaTime = Time.unscaledDeltaTime;
            LogsStringBuilder.Clear();
            LogsStringBuilder.AppendLine("Current modes: " + API_Context.Contexts.ToString());
            LogsStringBuilder.AppendLine();

            // Keys are copied and sorted so that entries can be removed from the dictionary during
            // the loop, and lines come out in key order.
            List<string> keys = new List<string>(TempLogs.Keys);
            keys.Sort();

            foreach (string key in keys)
            {
                // Entries with null or empty text are not shown but still count down and expire.
                if (string.IsNullOrEmpty(TempLogs[key].Item1) == false)
                {
                    if (m_showKeys == true)
                    {
                        LogsStringBuilder.AppendLine(key + ": " + TempLogs[key].Item1);
                    }
                    else
                    {
                        LogsStringBuilder.AppendLine(TempLogs[key].Item1);
                    }
                }

                // The tuple is a value copy, so it is changed and then written back.
                var element = TempLogs[key];
                // Negative durations, such as the default -1, never count down and stay until
                // RemoveLog. For 0.5 with 0.2 s frames the value goes 0.3, then 0.1, then clamps
                // to 0 and the entry is removed.
                if (element.Item2 >= 0f)
                {
                    element.Item2 = Mathf.Max(0f, TempLogs[key].Item2 - Time.unscaledDeltaTime);
                }
                TempLogs[key] = element;

                // An entry added with a duration of exactly 0 is shown for one frame and then
                // removed.
                if (TempLogs[key].Item2 == 0f)
                {
                    TempLogs.Remove(key);
                }
            }

            // With m_show false the dictionary is still counted down; only the text is blanked.
            m_logsTextMeshPro.text = m_show ? LogsStringBuilder.ToString() : string.Empty;
        }

        void FixedUpdate()
        {
            // Uses the latest LateUpdate delta, so several fixed steps in one frame show the same
            // value. Before the first LateUpdate DeltaTime is 0, which makes fps infinite and the
            // readout green.
            float fpsMS = DeltaTime * 1000.0f;
            float fps = 1.0f / DeltaTime;

            // Below 30 fps is red, 30 up to 45 is yellow and anything else green; a 25 ms frame is
            // 40 fps and shows yellow.
            if (fps < 30)
            {
                m_fpsTextMeshPro.color = Color.red;
            }
            else if (fps < 45)
            {
                m_fpsTextMeshPro.color = Color.yellow;
            }
            else
            {
                m_fpsTextMeshPro.color = Color.green;
            }
            // DeltaTime 0.02 prints 20.0 ms (50 fps).
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", fpsMS, fps);

            m_fpsTextMeshPro.text = m_show ? text : string.Empty;
        }

        #endregion

        #region Public API

        /// <summary>
        /// Reusing a key replaces both the text and the duration. _text is turned into a string
        /// now, so a null _text throws. A positive duration counts seconds of unscaled time.
        /// </summary>
        public static void AddLog(string _key, object _text, float _duration = -1f)
        {
            TempLogs[_key] = (_text.ToString(), _duration);
        }

        public static void RemoveLog(string _key)
        {
            TempLogs.Remove(_key);
        }

        /// <summary>
        /// Indicate code that must be implemented, just a visual re-mind or can also be leveraged for grep search
        /// </summary>
        /// <param name="_value"></param>
        public static void TODO(string _value = "")
        {
        }

        /// <summary>
        /// Indicate commented code, just a visual re-mind or can also be leveraged for grep search
        /// </summary>
        /// <param name="_comment"></param>
        public static void PrintCommentedCode(string _comment = "")
        {
            // Only an exact empty string gets the short form; null goes to the concatenation
            // branch.
            if (_comment == string.Empty)
            {
                UnityEngine.Debug.LogWarning("Commented code here");
            }
            else
            {
                UnityEngine.Debug.LogWarning("Commented code here: " + _comment);
            }
        }

        public static void PrintSuccess(string _comment = "")
        {
            if (_comment == string.Empty)
            {
                // The color tags are rich text that the Unity console renders.
                UnityEngine.Debug.Log("<color=green>Success</color>");
            }
            else
            {
                UnityEngine.Debug.Log("<color=green>Success: " + _comment + "</color>");
            }
        }

        public static void PrintFail(string _comment = "")
        {
            if (_comment == string.Empty)
            {
                UnityEngine.Debug.Log("<color=red>Fail</color>");
            }
            else
            {
                UnityEngine.Debug.Log("<color=red>Fail: " + _comment + "</color>");
            }
        }

        #endregion

        #region Variables

        [SerializeField]
        bool m_showKeys;

        [SerializeField]
        bool m_show = true;

        [SerializeField]
        TextMeshProUGUI m_fpsTextMeshPro;
        [SerializeField]
        TextMeshProUGUI m_logsTextMeshPro;

        float DeltaTime { get; set; }

        StringBuilder LogsStringBuilder { get; } = new StringBuilder();

        /// <summary>
        /// Static, so all Debug_G instances share the entries and they outlive any one instance;
        /// with two instances, timed entries count down twice per frame.
        /// </summary>
        static readonly Dictionary<string, (string, float)> TempLogs = new Dictionary<string, (string, float)>();

        CombinaisonsController_G CombinaisonsController { get; } = new CombinaisonsController_G(nameof(Debug_G));
        #endregion
    }
}
