/*
 * Keeps a tree of named contexts, each holding a set of mode strings, and offers it as the
 * IContexts_G service. Awake adds the application context as root before registering, so callers
 * that reach the service find the root already there; OnDestroy removes that root and unregisters.
 * Contexts are created under a parent with an optional callback, which DestroyContext runs after
 * the node has left the tree. The queries named "Current" look only at leaf IDs, and the others
 * look at every node ID.
 */
using TELSALIA.Context.API;
using TELSALIA.Service;
using TELSALIA.Utils.Tree;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Context.Module
{
    public class ContextManager_G : MonoBehaviour, IContexts_G, IService_G
    {
        /// <summary>
        /// Keyed by context ID; the manager passes the same strings to GetNode, AddNode and
        /// RemoveNode.
        /// </summary>
        private Tree_G<string, Context_G> Contexts { get; } = new Tree_G<string, Context_G>();
        List<Type> IService_G.Dependencies { get; }

        private void Awake()
        {
            Context_G rootNode = new Context_G(API_Context.CONTEXT_APPLICATION);
            Contexts.AddRootNode(rootNode);

            Services_G.Add<IContexts_G>(this);
        }

        private void OnDestroy()
        {
            Contexts.RemoveLeaf(API_Context.CONTEXT_APPLICATION);

            Services_G.Remove<IContexts_G>(this);
        }

        void IContexts_G.CreateContext(string _ID, string _parentID, Action _onDestroy)
        {
            Context_G context = new Context_G(_ID);

            // The callback is attached before the node enters the tree; a null _onDestroy leaves
            // OnDestroy null, and DestroyContext's ?.Invoke then does nothing.
            context.OnDestroy += _onDestroy;
            Contexts.AddNode(_parentID, context);
        }

        void IContexts_G.DestroyContext(string _ID, string _parentID)
        {
            // Fetched before removal so that its callback can still be reached afterwards.
            Context_G context = Contexts.GetNode(_ID);

            Contexts.RemoveNode(_parentID, _ID);

            context.OnDestroy?.Invoke();
            // Cleared so the same Context_G cannot run these callbacks a second time.
            context.OnDestroy = null;
        }

        void IContexts_G.AddModeToContext(string _contextID, string _modeID)
        {
            Debug.Log($"ContextManager_G > AddMode: {_contextID} | {_modeID}");
            Contexts.GetNode(_contextID).AddMode(_modeID);
        }

        void IContexts_G.RemoveModeToContext(string _contextID, string _modeID)
        {
            Debug.Log($"ContextManager_G > RemoveMode: {_contextID} | {_modeID}");
            Contexts.GetNode(_contextID).RemoveMode(_modeID);
        }

        bool IContexts_G.HasContext(string _ID)
        {
            return Contexts.HasNode(_ID);
        }

        bool IContexts_G.HasCurrentContext(string _ID)
        {
            return Contexts.HasLeaf(_ID);
        }

        bool IContexts_G.HasMode(string _modeID)
        {
            return HasModeInContexts(Contexts.NodeIDs, _modeID);
        }

        bool IContexts_G.HasCurrentMode(string _modeID)
        {
            return HasModeInContexts(Contexts.LeafIDs, _modeID);
        }

        /// <summary>
        /// Stops at the first context that holds the mode; an empty set gives false.
        /// </summary>
        public bool HasModeInContexts(HashSet<string> _contextIDs, string _modeID)
        {
            foreach (string contextID in _contextIDs)
            {
                if (HasModeInContext(contextID, _modeID))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasModeInContext(string _contextID, string _modeID)
        {
            return Contexts.GetNode(_contextID).HasMode(_modeID);
        }

        public override string ToString()
        {
            HashSet<Context_G> contexts = new HashSet<Context_G>();
            
            // Only leaf contexts are listed, e.g. a leaf CONTEXT_APPLICATION holding
            // MODE_MOVING_CAMERA gives "CONTEXT_APPLICATION : MODE_MOVING_CAMERA", and two leaves
            // are joined with " && ".
            foreach(string leafID in Contexts.LeafIDs)
            {
                contexts.Add(Contexts.GetNode(leafID));
            }

            return string.Join(" && ", contexts);
        }
    }
}
