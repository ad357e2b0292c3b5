/*
 * Shows one child GameObject at a time as a named visual state, such as "normal", "over" or
 * "down", and looks up those state objects and their graphics. The state list is built lazily on
 * the first lookup from the direct children in sibling order, each keyed by its name. With no
 * children, the object itself becomes the only "normal" state. Setting State takes effect only for
 * a name in that list, which activates the matching child and deactivates the rest. A settable
 * Raycast flag answers canvas raycast filtering, and enable callbacks feed IsActive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameUI.Components
{
    /// <summary>
    /// Typed access to the graphic on each state object, with null returned when the named or
    /// indexed state does not exist.
    /// </summary>
    public class JStateChangeable<T> : JStateChangeable
        where T : MaskableGraphic
    {
        public T GetCurrentStateComponent()
        {
            // Reads the stored State name, which starts as "normal" before any state has been
            // shown.
            return GetStateGameObject(State).GetComponent<T>();
        }

        public T GetStateComponent(string stateName)
        {
            var go = GetStateGameObject(stateName);
            if (go != null)
            {
                return go.GetComponent<T>();
            }

            return null;
        }

        /// <summary>
        /// The index follows the sibling order captured at first initialization; an out-of-range
        /// index yields null.
        /// </summary>
        public T GetStateComponent(int index)
        {
            var go = GetStateGameObject(index);
            if (go != null)
            {
                return go.GetComponent<T>();
            }

            return null;
        }
    }

    /// <summary>
    /// Unity refuses a second copy of this component on the same GameObject.
    /// </summary>
    [DisallowMultipleComponent]
    public abstract class JStateChangeable : MonoBehaviour, IJStateChangeable, IJRaycastable, ICanvasRaycastFilter
    {
        public const string STATE_NORMAL = "normal";
        public const string STATE_OVER = "over";
        public const string STATE_DOWN = "down";

        /// <summary>
        /// True only between OnEnable and OnDisable; NonSerialized keeps it out of saved data so it
        /// starts false. IsActive reads it.
        /// </summary>
        [NonSerialized] private bool m_OnEnableHasBeenCalled = false;

        protected virtual void Awake()
        {
            // Pointer hits pass the raycast filter by default until Raycast is set to false.
            Raycast = true;
        }

        private List<KeyValuePair<string, GameObject>> _stateList;
        private bool _isInitialized;

        /// <summary>
        /// Runs once per instance, so children added, removed or renamed afterwards are never seen
        /// by the lookups.
        /// </summary>
        private void InitState()
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            _stateList = new List<KeyValuePair<string, GameObject>>();
            // A leaf object with no children acts as its own single "normal" state.
            if (transform.childCount == 0)
            {
                _stateList.Add(new KeyValuePair<string, GameObject>(STATE_NORMAL, gameObject));

                return;
            }

            // Entries keep sibling order; with duplicate child names, name lookups return the
            // first entry.
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).gameObject;
                _stateList.Add(new KeyValuePair<string, GameObject>(child.name, child));
            }
        }

        private string _currentState = STATE_NORMAL;

        public string State
        {
            get { return _currentState; }
            // An unknown name is ignored and State keeps its old value; assigning the current
            // value skips activation entirely.
            set
            {
                if (_currentState != value)
                {
                    if (ChangeState(value))
                    {
                        _currentState = value;
                    }
                }
            }
        }

        public bool ContainsState(string state)
        {
            InitState();
            foreach (var ele in _stateList)
            {
                if (ele.Key == state)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ContainsState also triggers InitState, so ShowCurrentStateGameObject can read _stateList
        /// directly afterwards.
        /// </summary>
        private bool ChangeState(string state)
        {
            if (ContainsState(state))
            {
                ShowCurrentStateGameObject(state);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares each object's live name rather than the stored key, and every entry with that
        /// name is activated.
        /// </summary>
        protected virtual void ShowCurrentStateGameObject(string state)
        {
            for (var i = 0; i < _stateList.Count; i++)
            {
                var go = _stateList[i].Value;
                if (go.name == state)
                {
                    go.SetActive(true);
                }
                else
                {
                    go.SetActive(false);
                }
            }
        }

        public GameObject GetCurrentStateGameObject()
        {
            return GetStateGameObject(State);
        }

        public GameObject GetStateGameObject(string name)
        {
            InitState();
            foreach (var ele in _stateList)
            {
                if (ele.Key == name)
                {
                    return ele.Value;
                }
            }

            return null;
        }

        public GameObject GetStateGameObject(int index)
        {
            InitState();
            if (index < 0 || index >= _stateList.Count)
            {
                return null;
            }

            return _stateList[index].Value;
        }

        /// <summary>
        /// Works from the live children plus this object, independent of the cached state list.
        /// </summary>
        public void AddAllStateComponent<T>()
            where T : MonoBehaviour
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).gameObject;
                child.AddComponent<T>();
            }

            gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Slot i holds child i and the last slot holds this object; inactive children leave null.
        /// With three children and the middle one inactive, the result is [c0, null, c2, self].
        /// </summary>
        public T[] GetAllStateComponent<T>()
            where T : MonoBehaviour
        {
            var arrResult = new T[transform.childCount + 1];
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    arrResult[i] = child.GetComponent<T>();
                }
            }

            arrResult[arrResult.Length - 1] = gameObject.GetComponent<T>();

            return arrResult;
        }

        public bool Raycast { get; set; }

        /// <summary>
        /// Ignores the point and camera; only the flag decides.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return Raycast;
        }

        /// <summary>
        /// Toggles this object's own activeSelf, not the state children.
        /// </summary>
        public bool Visible
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        /// <summary>
        /// Here it is only a stored value; overrides can tie it to rendering.
        /// </summary>
        public virtual float Alpha { get; set; }

        /// <summary>
        /// Always at least 1, since a childless object counts itself as the "normal" state.
        /// </summary>
        public int StateCount
        {
            get
            {
                InitState();
                return _stateList.Count;
            }
        }

        protected virtual void OnEnable()
        {
            m_OnEnableHasBeenCalled = true;
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
            m_OnEnableHasBeenCalled = false;
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            // All three conditions must hold: component enabled, OnEnable seen, and active in the
            // hierarchy.
            return enabled && m_OnEnableHasBeenCalled && gameObject.activeInHierarchy;
        }

        protected virtual void OnRectTransformDimensionsChange()
        {
        }

        protected virtual void OnBeforeTransformParentChanged()
        {
        }

        protected virtual void OnTransformParentChanged()
        {
        }

        protected virtual void OnDidApplyAnimationProperties()
        {
        }

        protected virtual void OnCanvasGroupChanged()
        {
        }

        public bool IsDestroyed()
        {
            // Unity's overloaded equality reports a destroyed object as null, so this is true
            // after destruction even though the reference is still held.
            return this == null;
        }
    }
}
