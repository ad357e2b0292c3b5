/*
 * Extends the UI Button with state-driven visuals, an optional polygon hit area, click audio and
 * hold-to-repeat clicking. Pointer handlers track whether the pointer is down and inside. They
 * push a state name (normal, down, over, disable) through SetState or the interactable setter to
 * the JButtonStateFacade found in Awake, which relays it to the child visuals. Repeat clicking is
 * a self-rescheduling Invoke that starts on pointer down and is cancelled on pointer up or exit.
 * Each handler also raises a lazily created JComponentEvent, and the text helpers reach the direct
 * children that carry JStateText.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace GameUI.Components
{
    public class JButton : Button, IJContainer, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private bool _enableAudio = true;
        /// <summary>
        /// Seconds from pointer down to the first repeated click; read once per press in
        /// OnPointerDown.
        /// </summary>
        private float _startTriggerTime = 0.3f;
        /// <summary>
        /// Seconds between repeated clicks after the first one. OnLongClick reads it each time it
        /// reschedules, so with the defaults a held press clicks at 0.3 s, 0.4 s, 0.5 s and so on.
        /// </summary>
        private float _triggerInterval = 0.1f;
        private JButtonStateFacade _stateBunch;
        private JComponentEvent<JButton, PointerEventData> _onPointerUp;
        private JComponentEvent<JButton, PointerEventData> _onPointerDown;
        private JComponentEvent<JButton, PointerEventData> _onPointerEnter;
        private JComponentEvent<JButton, PointerEventData> _onPointerExit;
        /// <summary>
        /// Optional; when present, presses that land outside its shape are ignored in
        /// OnPointerDown.
        /// </summary>
        private PolygonCollider2D polygonArea;

        /// <summary>
        /// Both flags are reset on every enable; the up and exit handlers use them to choose
        /// between the over and normal states.
        /// </summary>
        private bool _isPointerInside;
        private bool _isPointerDown;


        #region 按钮长按功能

        /// <summary>
        /// Write-only; checked on pointer down to start repeating, and on up and exit to cancel.
        /// </summary>
        private bool _enabledContinuousClick;
        /// <summary>
        /// 是否允许长按连续触发(默认为0.1秒触发一次)
        /// </summary>
        public bool EnableContinuousClick
        {
            set
            {
                _enabledContinuousClick = value;
            }
        }
        public float StartTriggerTime
        {
            set
            {
                _startTriggerTime = value;
            }
        }
        public float TriggerInterval
        {
            set
            {
                _triggerInterval = value;
            }
        }

        #endregion 按钮长按功能


        #region 代码配置按钮文本
        /// <summary>
        /// Order matters: the facade must be fetched before anything sets a state, because OnEnable
        /// runs after Awake and calls SetState on it. The alignment step reads the static
        /// isTextCenter, so it applies to every button that awakes after the flag is set.
        /// </summary>
        protected override void Awake()
        {
            CreateChildren();
            polygonArea = GetComponent<PolygonCollider2D>();
            AddClickEventListener();
            if (isTextCenter) SetButtonTextAligment(TextAnchor.MiddleCenter);
        }
        /// <summary>
        /// Shared by all buttons. OnClick calls it for each onClick, including every repeated click
        /// of a hold.
        /// </summary>
        public static Action PlayAudioFunc;
        public static bool isTextCenter = false;
        /// <summary>
        /// Applies the anchor to every state text of each direct child holding JStateText; deeper
        /// descendants are not searched.
        /// </summary>
        public void SetButtonTextAligment(TextAnchor anchor = TextAnchor.MiddleCenter)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                JStateText stateText = transform.GetChild(i).GetComponent<JStateText>();
                if (stateText != null)
                {
                    stateText.ChangeAllStateTextAlignment(anchor);
                }
            }
        }

        /// <summary>
        /// Same direct-child search as SetButtonTextAligment; each matching child gets the text in
        /// all of its states.
        /// </summary>
        public void ChangeButtonText(string text)
        {

            for (int i = 0; i < transform.childCount; i++)
            {
                JStateText stateText = transform.GetChild(i).GetComponent<JStateText>();
                if (stateText != null)
                {
                    stateText.ChangeAllStateText(text);
                }
            }
        }

        /// <summary>
        /// Runs on every enable, so a button disabled mid-press comes back in the normal state with
        /// cleared flags. SetState does nothing while the button is not interactable, so the
        /// disable look survives re-enabling.
        /// </summary>
        protected virtual void Initialize()
        {
            SetState("normal");
            _isPointerDown = false;
            _isPointerInside = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Initialize();

        }

        /// <summary>
        /// Expects a JButtonStateFacade on the same GameObject. SetState, the interactable setter,
        /// and the up and exit handlers all dereference it.
        /// </summary>
        private void CreateChildren()
        {
            _stateBunch = GetComponent<JButtonStateFacade>();
        }

        private void AddClickEventListener()
        {
            onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if (_enableAudio && PlayAudioFunc!=null)
            {
                PlayAudioFunc.Invoke();
            }
        }

        public override void OnPointerDown(PointerEventData evtData)
        {
            // The screen point is projected onto the button's rect plane with the press camera and
            // tested against the polygon. A miss returns before the base call, so no press is
            // registered, no down state shows and no repeat starts. The pointer-up handler has no
            // such test.
            if (polygonArea != null)
            {
                Vector3 pos = Vector3.zero;
                RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, evtData.position, evtData.pressEventCamera, out pos);
                if (!polygonArea.OverlapPoint(pos))
                {
                    return;
                }
            }
            base.OnPointerDown(evtData);
            _isPointerDown = true;
            SetState("down");
            if (_onPointerDown != null)
            {
                _onPointerDown.Invoke(this, evtData);
            }

            if (_enabledContinuousClick)
            {
                // Invoke finds the method by its name string, so renaming OnLongClick silently
                // stops repeats.
                Invoke("OnLongClick", _startTriggerTime);
            }

        }

        /// <summary>
        /// Fires the regular click listeners, including OnClick and its audio, then schedules
        /// itself again. Only CancelInvoke in OnPointerUp or OnPointerExit ends the chain. The
        /// ordinary click that Button raises on release still comes on top of the repeats.
        /// </summary>
        private void OnLongClick()
        {
            onClick.Invoke();
            Invoke("OnLongClick", _triggerInterval);
        }

        public override void OnPointerUp(PointerEventData evtData)
        {
            base.OnPointerUp(evtData);

            _isPointerDown = false;
            // Returns to over only if the pointer is still on the button and some active child
            // defines an over state; otherwise it falls back to normal.
            if (_isPointerInside && _stateBunch.ContainsState("over"))
            {
                SetState("over");
            }
            else
            {
                SetState("normal");
            }
            if (_onPointerUp != null)
            {
                _onPointerUp.Invoke(this, evtData);
            }

            if (_enabledContinuousClick)
            {
                CancelInvoke("OnLongClick");
            }
        }

        public override void OnPointerEnter(PointerEventData evtData)
        {
            base.OnPointerEnter(evtData);
            _isPointerInside = true;
            SetState("over");
            if (_onPointerEnter != null)
            {
                _onPointerEnter.Invoke(this, evtData);
            }
        }

        public override void OnPointerExit(PointerEventData evtData)
        {
            base.OnPointerExit(evtData);
            _isPointerInside = false;

            // While the button is still held, the over look is kept if one exists, even though the
            // pointer has left; otherwise normal is shown.
            if (_isPointerDown && _stateBunch.ContainsState("over"))
            {
                SetState("over");
            }
            else
            {
                SetState("normal");
            }
            if (_onPointerExit != null)
            {
                _onPointerExit.Invoke(this, evtData);
            }
            // Dragging off the button stops repeats, and re-entering while still held does not
            // restart them, since only pointer down starts the chain.
            if (_enabledContinuousClick)
            {
                CancelInvoke("OnLongClick");
            }
        }

        /// <summary>
        /// Ignores every state while not interactable, so hover and press cannot overwrite the
        /// disable look set by the interactable setter.
        /// </summary>
        protected virtual void SetState(string state)
        {
            if (!interactable)
            {
                return;
            }
            _stateBunch.State = state;
        }

        public void SetButtonActive()
        {
            // Includes inactive children; passes 1 to SetGray here, while SetButtonDisable passes
            // 0.
            var images=GetComponentsInChildren<Game.UI.ImageWrapper>(true);
            foreach (var img in images)
            {
                img.SetGray(1);
            }
            interactable = true;
        }

        public void SetButtonDisable()
        {
            SetButtonDisable(false);
        }

        /// <summary>
        /// Images always get SetGray(0), but the button only stops responding when isCanClick is
        /// false. With true it keeps clicking and its state resets to normal.
        /// </summary>
        public void SetButtonDisable(bool isCanClick)
        {
            var images = GetComponentsInChildren<Game.UI.ImageWrapper>(true);
            foreach (var img in images)
            {
                img.SetGray(0);
            }
            interactable = isCanClick;
        }

        /// <summary>
        /// Hides rather than overrides Selectable.interactable. Only code holding a JButton-typed
        /// reference reaches this setter; writes through a Button or Selectable reference change
        /// base.interactable without setting the disable or normal state. The state goes straight
        /// to the facade, bypassing SetState's guard, before base is updated.
        /// </summary>
        public new bool interactable
        {
            get
            {
                return base.interactable;
            }
            set
            {
                if (value)
                {
                    _stateBunch.State = "normal";
                }
                else
                {
                    _stateBunch.State = "disable";
                }
                base.interactable = value;
            }
        }

        public bool EnableAudio
        {
            get
            {
                return _enableAudio;
            }
            set
            {
                _enableAudio = value;
            }
        }

        /// <summary>
        /// Returns the first direct child carrying JStateText, or null when there is none.
        /// </summary>
        public JStateText Label
        {
            get
            {
                for (int i = 0; i < transform.childCount; ++i)
                {
                    JStateText stateText = transform.GetChild(i).GetComponent<JStateText>();
                    if (stateText != null)
                    {
                        return stateText;
                    }
                }
                return null;
            }
        }
        #endregion 代码配置按钮文本



        #region IJContainer

        public GameObject GetChild(string childPath)
        {
            return JComponentUtil.GetChild(gameObject, childPath);
        }

        public Component GetChildComponent(Type type, string childPath)
        {
            return JComponentUtil.GetChildComponent(type, gameObject, childPath);
        }

        public Component AddChildComponent(Type type, string childPath)
        {
            return JComponentUtil.AddChildComponent(type, gameObject, childPath);
        }

        public List<IJStateChangeable> GetStateChangeableChildren()
        {
            return JComponentUtil.GetStateChangeableChildren(gameObject);
        }

        /// <summary>
        /// Uses activeSelf, so it reads true even when a parent is inactive and the button is not
        /// shown.
        /// </summary>
        public bool Visible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }
        #endregion IJContainer

        #region IJComponentEvent

        /// <summary>
        /// Each of the four event getters creates its event on first access. The pointer handlers
        /// skip raising any event that was never requested.
        /// </summary>
        public JComponentEvent<JButton, PointerEventData> onPointerUp
        {
            get
            {
                if (_onPointerUp == null)
                {
                    _onPointerUp = new JComponentEvent<JButton, PointerEventData>();
                }
                return _onPointerUp;
            }
        }

        public JComponentEvent<JButton, PointerEventData> onPointerDown
        {
            get
            {
                if (_onPointerDown == null)
                {
                    _onPointerDown = new JComponentEvent<JButton, PointerEventData>();
                }
                return _onPointerDown;
            }
        }

        public JComponentEvent<JButton, PointerEventData> onPointerEnter
        {
            get
            {
                if (_onPointerEnter == null)
                {
                    _onPointerEnter = new JComponentEvent<JButton, PointerEventData>();
                }
                return _onPointerEnter;
            }
        }

        public JComponentEvent<JButton, PointerEventData> onPointerExit
        {
            get
            {
                if (_onPointerExit == null)
                {
                    _onPointerExit = new JComponentEvent<JButton, PointerEventData>();
                }
                return _onPointerExit;
            }
        }

        #endregion IJComponentEvent
    }
}
