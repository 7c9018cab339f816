/*
 * A tree node identified by ID that holds a set of mode strings and an OnDestroy callback, which
 * ContextManager_G runs when the context is destroyed. Because the modes live in a HashSet, adding
 * a mode that is already present or removing one that is absent changes nothing.
 */
using TELSALIA.Utils.Tree;
using System;
using System.Collections.Generic;

namespace TELSALIA.Context.Module
{
    public class Context_G : ITreeNode<string>
    {
        private HashSet<string> Modes { get; } = new HashSet<string>();

        public string ID { get; private set; }
        public bool IsEmpty => Modes.Count == 0;
        public bool HasMode(string _ID) { return Modes.Contains(_ID); }

        public Action OnDestroy { get; set; }

        public Context_G(string _ID)
        {
            ID = _ID;
        }

        public void AddMode(string _ID) { Modes.Add(_ID); }
        public void RemoveMode(string _ID) { Modes.Remove(_ID); }

        public override string ToString()
        {
            return $"{ID} : {string.Join(" | ", Modes)}";
        }
    }
}
