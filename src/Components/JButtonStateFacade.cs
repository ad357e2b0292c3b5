/*
 * Holds one state name for a button and copies it to every active JStateChangeable on its own
 * GameObject and descendants whenever the name changes. Both that update and ContainsState borrow
 * a list from a shared static pool and return it cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace GameUI.Components
{
    public class JButtonStateFacade: MonoBehaviour, IJStateChangeable
    {
        /// <summary>
        /// Starts empty, so the first assigned state, such as normal from JButton's enable, always
        /// propagates. Assigning the current value again does nothing.
        /// </summary>
        private string _currentState = string.Empty;
        public string State
        {
            get
            {
                return _currentState;
            }
            set
            {
                if (_currentState != value)
                {
                    _currentState = value;
                    UpdateChildrenState();
                }
            }
        }

        private static JChildrenComponentsPool<List<JStateChangeable>> _stateChangeableListPool = new JChildrenComponentsPool<List<JStateChangeable>>(null, l => { l.Clear(); });
        private void UpdateChildrenState()
        {
            var children = _stateChangeableListPool.Get();
            // Passing false skips inactive objects, so a child activated later keeps its old state
            // until the next change.
            GetComponentsInChildren(false, children);
            for (int i = 0; i < children.Count; ++i)
            {
                children[i].State = _currentState;
            }
            _stateChangeableListPool.Release(children);
        }

        public List<IJStateChangeable> GetStateChangeableChildren()
        {
            return JComponentUtil.GetStateChangeableChildren(gameObject);
        }

        /// <summary>
        /// Whether any active child has a state of that name, whatever state it shows now.
        /// </summary>
        public bool ContainsState(string state)
        {
            var children = _stateChangeableListPool.Get();
            GetComponentsInChildren(false, children);
            bool found = false;
            for (int i = 0; i < children.Count; ++i)
            {
                if (children[i].ContainsState(state))
                {
                    found = true;
                    break;
                }
            }
            _stateChangeableListPool.Release(children);
            return found;
        }
    }
}
