/*
 * Stores a generic node hierarchy in flat dictionaries keyed by node ID instead of object
 * references. Parent-to-children and child-to-parents maps mirror each other, and RootIDs, LeafIDs
 * and Depths are kept up to date by every add and remove. A node is a leaf exactly while it has no
 * entry in LinkParentToChildren. The sweep methods first collect the IDs to visit, breadth-first
 * or depth-first, and only then run the action forward (Down) or in reverse (Up). Because of this,
 * an action may remove nodes without disturbing the traversal, which RemoveNodeAuto relies on to
 * delete a subtree from the bottom up.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Linq;

namespace TELSALIA.Utils.Tree
{
    /// <summary>
    /// Light Tree with Dictionary completion
    /// </summary>
    public class Tree_G<ID, Node> where Node : ITreeNode<ID>
    {
        //======================
        // CONST.

        private bool AllowMultipleRoots { get; set; }
        private bool AllowMultipleParents { get; set; }


        //======================
        // DICTIONARIES

        private Dictionary<ID, Node> Nodes { get; } = new Dictionary<ID, Node>();
        /// <summary>
        /// Root is depth 0 and each node added under a parent gets the parent's depth plus one;
        /// ToString uses it for indentation.
        /// </summary>
        public Dictionary<ID, int> Depths { get; } = new Dictionary<ID, int>();


        private Dictionary<ID, List<ID>> LinkParentToChildren { get; } = new Dictionary<ID, List<ID>>();
        private Dictionary<ID, List<ID>> LinkChildToParents { get; } = new Dictionary<ID, List<ID>>();

        //======================
        // BUFFER

        public HashSet<ID> RootIDs { get; } = new HashSet<ID>();
        /// <summary>
        /// Every node enters as a leaf, leaves this set when it gains its first child and returns
        /// when its last child is unlinked.
        /// </summary>
        public HashSet<ID> LeafIDs { get; } = new HashSet<ID>();

        /// <summary>
        /// Builds a new set on each call, so callers can hold or change it while the tree is
        /// modified.
        /// </summary>
        public HashSet<ID> NodeIDs => new HashSet<ID>(Nodes.Keys);

        //======================
        // CONDITIONS
        public bool HasNode(ID _ID) => Nodes.ContainsKey(_ID);
        public int NodeCount => Nodes.Count;
        public bool HasLeaf(ID _ID) => LeafIDs.Contains(_ID);
        public int LeafCount => LeafIDs.Count;


        public Tree_G(bool _allowMultipleRoot = false, bool _allowMultipleParents = false)
        {
            AllowMultipleRoots = _allowMultipleRoot;
            AllowMultipleParents = _allowMultipleParents;
        }

        //==========================
        // GETTER

        public Node GetNode(ID _ID) => Nodes[_ID];
        public bool IsRoot(ID _ID) => RootIDs.Contains(_ID);
        public bool IsLeaf(ID _ID) => LeafIDs.Contains(_ID);

        /// <summary>
        /// The ID must be in the tree: a non-leaf ID is looked up directly in LinkParentToChildren,
        /// which throws for an unknown ID.
        /// </summary>
        public List<Node> GetChildren(ID _parentID)
        {
            if (IsLeaf(_parentID))
            {
                return new List<Node>();
            }

            List<Node> children = new List<Node>();

            foreach (ID childID in LinkParentToChildren[_parentID])
            {
                Node child = GetNode(childID);
                children.Add(child);
            }
            return children;
        }
        /// <summary>
        /// Returns the stored list itself, not a copy, so adding to or removing from it changes the
        /// tree's links without updating LeafIDs or LinkChildToParents.
        /// </summary>
        public List<ID> GetChildrenIDs(ID _parentID)
        {
            if (IsLeaf(_parentID))
            {
                return new List<ID>();
            }
            return LinkParentToChildren[_parentID];
        }

        /// <summary>
        /// Roots never get an entry in LinkChildToParents, so this lookup needs a non-root ID.
        /// </summary>
        private List<ID> GetParentIDs(ID _ID) => LinkChildToParents[_ID];

        public List<Node> GetParents(ID _ID)
        {
            List<Node> parents = new List<Node>();
            var parentIDs = GetParentIDs(_ID);

            foreach (ID parentID in parentIDs)
            {
                Node parent = GetNode(parentID);
                parents.Add(parent);
            }
            return parents;
        }

        private bool ParentHasDirectChild(ID _parentID, ID _childID)
        {
            if (!LinkParentToChildren.ContainsKey(_parentID))
            {
                return false;   //No child int the dictionnary
            }
            return LinkParentToChildren[_parentID].Contains(_childID);    //Has child ID among children
        }

        //==========================
        // ADDER & REMOVER

        public void AddRootNode(Node _node)
        {
            //Configure
            AddNodeToTree(_node);
            RootIDs.Add(_node.ID);
            // Dictionary.Add throws on a repeated root ID, whereas AddNode only logs duplicates.
            Depths.Add(_node.ID, 0);
        }
        public void RemoveRootNode(ID _ID)
        {
            RemoveLeaf(_ID);
        }

        public void AddNode(ID _parentId, Node _node)
        {
            ID nodeID = _node.ID;

            // Both checks log and return before any state changes, so a rejected node leaves the
            // tree untouched.
            if (HasNode(nodeID))
            {
                Debug.LogError($"Child ID {nodeID} has already been added");
                return;
            }
            if (!HasNode(_parentId))
            {
                Debug.LogError($"Parent ID {_parentId} not found");
                return;
            }

            AddNodeToTree(_node);
            AddLink(_parentId, nodeID);
            // The parent's depth already exists because the parent passed the HasNode check above.
            Depths.Add(nodeID, Depths[_parentId] + 1);
        }

        private void AddNodeToTree(Node _node)
        {
            //Configure
            ID nodeID = _node.ID;

            Nodes.Add(nodeID, _node);
            LeafIDs.Add(nodeID);
        }

        private void AddLink(ID _parentId, ID _childId)
        {
            //Create or Modify the LinkParentToChildren
            if (!LinkParentToChildren.ContainsKey(_parentId))
            {
                LinkParentToChildren.Add(_parentId, new List<ID>());
            }
            LinkParentToChildren[_parentId].Add(_childId);

            //Create or Modify LinkChildToParents
            if (!LinkChildToParents.ContainsKey(_childId))
            {
                LinkChildToParents.Add(_childId, new List<ID>());
            }
            LinkChildToParents[_childId].Add(_parentId);

            //Modify leaves container
            if (IsLeaf(_parentId))
            {
                // The parent stops being a leaf on its first child; later children find it already
                // removed.
                LeafIDs.Remove(_parentId);
            }
        }

        private void RemoveLink(ID _parentId, ID _childId)
        {
            LinkParentToChildren[_parentId].Remove(_childId);
            // When the last child is unlinked, the parent's list is dropped and it becomes a leaf
            // again, so IsLeaf and the presence of a list stay in step.
            if (LinkParentToChildren[_parentId].Count == 0)
            {
                LinkParentToChildren.Remove(_parentId);
                LeafIDs.Add(_parentId);
            }

            // Drops the child's whole parent list at once; RemoveLeaf's loop keeps iterating the
            // list it already fetched, and later calls here simply find no key.
            LinkChildToParents.Remove(_childId);
        }

        public void RemoveNode(ID _parentID, ID _ID)
        {
            RemoveLeaf(_ID);
        }

        /// <summary>
        /// Collects the subtree depth-first and removes it in reverse, so descendants go before
        /// their ancestors. Example: A with child B with child C is visited A,B,C and removed
        /// C,B,A; unlinking C makes B a leaf again before B itself is removed.
        /// </summary>
        public void RemoveNodeAuto(ID _parentID, ID _ID)
        {
            //Remove Children first
            ApplyFromNodeToLeaves(Nodes[_ID], _action: (Node _node) =>
            {
                RemoveLeaf(_node.ID);
            }, SweepMode.Vertical | SweepMode.Up);
        }

        /// <summary>
        /// Root status and parent links are mutually exclusive here: a root is only dropped from
        /// RootIDs, while any other node is unlinked from each of its parents, which may turn those
        /// parents back into leaves.
        /// </summary>
        public void RemoveLeaf(ID _ID)
        {
            LeafIDs.Remove(_ID);
            if (IsRoot(_ID))
            {
                RootIDs.Remove(_ID);
            }
            else
            {
                foreach (ID _parentId in GetParentIDs(_ID))
                {
                    RemoveLink(_parentId, _ID);
                }
            }

            Nodes.Remove(_ID);
            Depths.Remove(_ID);
        }

        //==========================
        // SWEEP

        /// <summary>
        /// Node methode. First find all nodes to visit then do the defined action from TDepthParent to TDepthChild on each
        /// </summary>
        public void ApplyFromRootsToLeaves(Action<Node> _action, SweepMode _sweepMode)
        {
            // Iterates a copy of RootIDs so the action can remove roots during the sweep.
            foreach (var _rootID in new HashSet<ID>(RootIDs))
            {
                Node node = Nodes[_rootID];
                ApplyFromNodeToLeaves(node, _action, _sweepMode);
            }
        }

        public void ApplyFromNodeToLeaves(Node _node, Action<Node> _action, SweepMode _sweepMode)
        {
            // Horizontal takes precedence when both direction flags are set; with neither, only an
            // error is logged and no action runs.
            if (_sweepMode.HasFlag(SweepMode.Horizontal))
            {
                ApplyFromNodeToLeavesHorizontal(_node, _action, _sweepMode);
            }
            else if (_sweepMode.HasFlag(SweepMode.Vertical))
            {
                ApplyFromNodeToLeavesVertical(_node, _action, _sweepMode);
            }
            else
            {
                Debug.LogError("SweepMode is invalid: " + _sweepMode.ToString() + " | " + "Missing Horizontal or Vertical");
            }
        }

        /// <summary>
        /// Breadth-first: nodes are recorded level by level. Example: R with children A, B and A
        /// with child C gives R, A, B, C.
        /// </summary>
        private void ApplyFromNodeToLeavesHorizontal(Node _node, Action<Node> _action, SweepMode _sweepMode)
        {
            List<ID> visitedNodes = new List<ID>();
            Queue<ID> queue = new Queue<ID>();
            queue.Enqueue(_node.ID);

            while (queue.Count != 0)
            {
                ID parentID = queue.Dequeue();
                visitedNodes.Add(parentID);

                if (!IsLeaf(parentID))
                {
                    foreach (ID childID in LinkParentToChildren[parentID])
                    {
                        // Skips children already recorded; since visiting happens on dequeue, this
                        // only guards against nodes taken out of the queue earlier.
                        if (!visitedNodes.Contains(childID))
                        {
                            queue.Enqueue(childID);
                        }
                    }
                }
            }
            Apply(visitedNodes, _action, _sweepMode);


        }

        /// <summary>
        /// Depth-first with an explicit stack. Children are pushed in list order, so the last-added
        /// child is popped first. Example: R with children A, B and A with child C: pop R and push
        /// A, B; pop B (leaf); pop A and push C; pop C, giving R, B, A, C.
        /// </summary>
        private void ApplyFromNodeToLeavesVertical(Node _node, Action<Node> _action, SweepMode _sweepMode)
        {
            List<ID> visitedNodes = new List<ID>();

            Stack<ID> parentsToVisit = new Stack<ID>();
            Stack<ID> stack = new Stack<ID>();
            stack.Push(_node.ID);

            while (stack.Count != 0)
            {
                ID parentID = stack.Pop();
                visitedNodes.Add(parentID);

                // parentsToVisit holds the chain of popped nodes; at a leaf it is unwound until
                // its top is a parent of the next node on the stack. The order recorded in
                // visitedNodes does not depend on it.
                parentsToVisit.Push(parentID);

                if (IsLeaf(parentID))
                {
                    // The last leaf ends the walk here, before the stack is peeked.
                    if (stack.Count == 0)
                    {
                        break;
                    }

                    ID nextParentToVisitID = stack.Peek();
                    List<ID> nextParentIDNextButOneList = GetParentIDs(nextParentToVisitID);
                    ID candidateParentID = parentsToVisit.Peek();
                    while (!nextParentIDNextButOneList.Contains(candidateParentID))
                    {
                        parentsToVisit.Pop();
                        candidateParentID = parentsToVisit.Peek();
                    }
                }
                else
                {
                    var children = GetChildren(parentID);

                    for (int i = 0; i < children.Count; ++i)
                    {
                        if (!visitedNodes.Contains(children[i].ID))
                        {
                            stack.Push(children[i].ID);
                        }
                    }
                }
            }
            Apply(visitedNodes, _action, _sweepMode);
        }

        /// <summary>
        /// Down applies in visit order and Up in reverse; Down wins if both flags are set. Nodes
        /// are fetched at call time, so the action must not remove a node that is still to be
        /// applied.
        /// </summary>
        private void Apply(List<ID> _visitedNodes, Action<Node> _action, SweepMode _sweepMode)
        {
            if (_sweepMode.HasFlag(SweepMode.Down))
            {
                for (int i = 0; i < _visitedNodes.Count; ++i)
                {
                    _action(Nodes[_visitedNodes[i]]);
                }
            }
            else if (_sweepMode.HasFlag(SweepMode.Up))
            {
                for (int i = _visitedNodes.Count - 1; 0 <= i; --i)
                {
                    _action(Nodes[_visitedNodes[i]]);
                }
            }
            else
            {
                Debug.LogError($"SweepMode is invalid: {_sweepMode}| Missing Up or Down");
            }
        }


        //==========================
        // PRESENTATION
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append($"Current tree : Nodes({NodeCount}) | Roots({RootIDs.Count})");
            stringBuilder.AppendLine();

            // The depth-first Down sweep prints each parent before its subtree, indenting one "|
            // " per depth level. Siblings print in reverse insertion order because of the stack.
            ApplyFromRootsToLeaves(_action: (Node _node) =>
            {
                ID nodeID = _node.ID;

                for (int i = 0; i < Depths[nodeID]; ++i)
                {
                    stringBuilder.Append("|   ");
                }
                stringBuilder.Append($"{Nodes[nodeID]}");

                if (IsLeaf(nodeID)) { stringBuilder.Append(" (IsLeaf)"); }
                if (IsRoot(nodeID)) { stringBuilder.Append(" (IsRoot)"); }

                stringBuilder.AppendLine();
            }, SweepMode.Vertical | SweepMode.Down);

            return stringBuilder.ToString();
        }
    }
}
