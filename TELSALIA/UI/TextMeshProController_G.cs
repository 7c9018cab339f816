/*
 * Turns keyboard input into editing of a dynamic field's text, inside a coroutine that ends on
 * Return or on cancellation. UpdateFieldEnumerator registers letter, Backspace, Space and Return
 * handlers on its own combination controller, each gated by CanWrite. It waits until Return is
 * pressed or the cancel callback returns true, then unregisters them. The last value it yields is
 * the edited text after Return, or the starting text after cancellation, so a caller reads the
 * final Current to get the result.
 */
using TELSALIA.Context.API;
using TELSALIA.Events;
using TELSALIA.Input;
using TELSALIA.Service;
using TELSALIA.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TELSALIA.UI
{
    public class TextMeshProController_G : DynamicField_G
    {
        public IEnumerator UpdateFieldEnumerator(Func<bool> _cancelRequested)
        {
            CombinaisonsController_G combinaisonsController = new("TextMeshProController_G");

            bool enterPressed = false;
            Action<CombinationData_G> setEnterPressed = (_data) => enterPressed = true;
            foreach (KeyCode key in EnumUtils.AlphabeatHashSet)
            {
                combinaisonsController.RegisterOnStart(key,
                    CanWrite,
                    AddLetter);
            }
            combinaisonsController.RegisterOnStart(KeyCode.Backspace, CanWrite, RemoveLetter);
            combinaisonsController.RegisterOnStart(KeyCode.Space, CanWrite, AddSpace);
            combinaisonsController.RegisterOnStart(KeyCode.Return, CanWrite, setEnterPressed);
            combinaisonsController.StartListening();

            bool saveCurrentText = false;
            string startText = GetEntry();
            // Return is checked before cancellation, so if both happen in the same frame the edit
            // is kept.
            yield return new WaitUntil(() =>
            {
                if (enterPressed == true)
                {
                    saveCurrentText = true;
                    return true;
                }
                if (_cancelRequested != null && _cancelRequested())
                {
                    return true;
                }

                return false;
            });

            // Listening stops first, then every handler registered above is removed using the same
            // delegates.
            combinaisonsController.StopListening();
            combinaisonsController.UnregisterOnStart(KeyCode.Return, setEnterPressed);
            combinaisonsController.UnregisterOnStart(KeyCode.Space, AddSpace);
            combinaisonsController.UnregisterOnStart(KeyCode.Backspace, RemoveLetter);
            foreach (KeyCode key in EnumUtils.AlphabeatHashSet)
            {
                combinaisonsController.UnregisterOnStart(key, AddLetter);
            }

            if (saveCurrentText == true)
            {
                yield return GetEntry();
            }
            else
            {
                yield return startText;
            }
        }

        private void AddLetter(CombinationData_G _data)
        {
            // Uses the first key of the triggering combination, and its KeyCode name becomes the
            // letter: KeyCode.A gives "a", or "A" with either Shift held.
            KeyCode key = (KeyCode)_data.Source.InputCombination[0];
            string currentText = GetEntry();
            if (Input_G.HasKey(KeyCode.LeftShift) ||
                Input_G.HasKey(KeyCode.RightShift))
            {
                SetEntry(currentText + key.ToString().ToUpper());
                return;
            }
            SetEntry(currentText + key.ToString().ToLower());
        }

        private void AddSpace(CombinationData_G _data)
        {
            SetEntry(GetEntry() + " ");
        }

        private void RemoveLetter(CombinationData_G _data)
        {
            string currentText = GetEntry();
            // Backspace on an empty field does nothing.
            if (currentText.Length == 0)
            {
                return;
            }
            SetEntry(currentText.Substring(0, currentText.Length - 1));
        }

        private bool CanWrite()
        {
            // Keys edit the field only while the current context mode is MODE_EDIT_TEXT_FIELD.
            return Services_G.Get<IContexts_G>().HasCurrentMode("MODE_EDIT_TEXT_FIELD");
        }
    }
}
