// Stand-in for the maker's window framework (DRAVATRO_LayerWindow): windows stacked in the order they open,
// each driven by a small state machine (active: WindowOpened once, then WindowIdle each frame; desactive:
// WindowClosed, then the window leaves the stack and is destroyed once its closing time is over and the
// coroutines it started have ended, or at once when closed instantly). A window is made from the class named like its id.
using System;
using System.Collections.Generic;
using System.Linq;
using DaltaZo;
using DRAVATRO_StateMachine;
using UnityEngine;

namespace DRAVATRO_LayerWindow
{
    public class WindowState
    {
        public enum State { active, desactive }
    }

    public class Window : MonoBehaviour
    {
        public CanvasGroup m_CanvasGroup;
        public StateMachine m_WindowSM;
        public WindowID.ID m_ID;
        private bool m_Closed;

        protected virtual void Awake()
        {
            m_WindowSM = new StateMachine();
            m_WindowSM.AddCallback((int)WindowState.State.active, StateMachine.CallbackType.LOAD, WindowOpened);
            m_WindowSM.AddCallback((int)WindowState.State.active, StateMachine.CallbackType.UPDATE, WindowIdle);
            m_WindowSM.AddCallback((int)WindowState.State.desactive, StateMachine.CallbackType.LOAD, Deactivate);
            m_WindowSM.SetState((int)WindowState.State.active);
        }

        protected virtual void Update()
        {
            m_WindowSM.OnUpdate();
        }

        protected virtual void WindowOpened() { }
        protected virtual void WindowIdle() { }
        protected virtual void WindowClosed() { }

        /// <summary>Back on this window; true when the window handled it.</summary>
        public virtual bool OnBackButton() { return false; }

        /// <summary>The time a window takes to close, unless closed at once.</summary>
        public float m_CloseTime = 0.3f;

        /// <summary>Runs WindowClosed and takes the window off the stack; it is destroyed once closed, at once if i_Instant.</summary>
        public void Close(bool i_Instant = false)
        {
            Deactivate(i_Instant);
        }

        private void Deactivate()
        {
            Deactivate(false);
        }

        private void Deactivate(bool i_Instant)
        {
            if (m_Closed) return;
            m_Closed = true;
            m_WindowSM.SetState((int)WindowState.State.desactive);
            WindowClosed();
            if (WindowManager.IsDestroyed()) return;
            WindowManager.Instance.Remove(this, i_Instant);
        }

        private void DestroyWindow()
        {
            // A coroutine that the window started as it closed goes on to its end, as the game's windows count on.
            if (Engine.HasCoroutines(this)) Invoke("DestroyWindow", m_CloseTime);
            else Destroy(gameObject);
        }

        public bool IsClosed { get { return m_Closed; } }
    }

    public class WindowManager : Singleton<WindowManager>
    {
        private static bool s_Destroyed;
        private readonly List<Window> m_Windows = new List<Window>();

        /// <summary>The window classes whose name differs from their id.</summary>
        private static readonly Dictionary<WindowID.ID, string> s_Classes = new Dictionary<WindowID.ID, string>
        {
            { WindowID.ID.QuitConfirmationPopup, "ConfirmationPopup" },
            { WindowID.ID.BuyConfirmationpopup, "ConfirmationPopup" },
            { WindowID.ID.PowerupInfoPopup, "ConfirmationPopup" },
            { WindowID.ID.BadgeViewPopup, "BadgesViewPopup" },
        };

        public override void Awake()
        {
            m_DontDestroyOnLoad = true;
            s_Destroyed = false;
            base.Awake();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            s_Destroyed = true;
        }

        public static bool IsDestroyed() { return s_Destroyed; }

        /// <summary>The open windows, oldest first.</summary>
        public IEnumerable<Window> Windows { get { return m_Windows.Where(w => w != null).ToArray(); } }

        public void AddWindow(WindowID.ID i_ID, object i_Parameters = null)
        {
            string className = s_Classes.TryGetValue(i_ID, out string mapped) ? mapped : i_ID.ToString();
            Type type = typeof(WindowManager).Assembly.GetType(className);
            if (type == null || !typeof(Window).IsAssignableFrom(type))
            {
                Debug.LogError("No window class for " + i_ID);
                return;
            }
            Window window = (Window)Prefabs.Create(type, i_ID.ToString());
            window.m_ID = i_ID;
            window.transform.SetParent(transform, false);
            m_Windows.Add(window);
        }

        public Window GetWindow(WindowID.ID i_ID)
        {
            return m_Windows.LastOrDefault(w => w != null && w.m_ID == i_ID && !w.IsClosed);
        }

        /// <summary>Removes the window without running its WindowClosed.</summary>
        public void RemoveWindow(WindowID.ID i_ID)
        {
            Window window = GetWindow(i_ID);
            if (window != null) Remove(window);
        }

        internal void Remove(Window i_Window, bool i_Instant = true)
        {
            m_Windows.Remove(i_Window);
            if (i_Instant) Destroy(i_Window.gameObject);
            else i_Window.Invoke("DestroyWindow", i_Window.m_CloseTime);
        }

        /// <summary>The device's Back key: handed to the top window, then to the ones below until one handles it.</summary>
        public bool OnBackButton()
        {
            foreach (Window window in Windows.Reverse())
            {
                if (!window.IsClosed && window.OnBackButton()) return true;
            }
            return false;
        }
    }
}

namespace DRAVATRO_GameEvent
{
    /// <summary>The maker's game-event namespace is imported by two windows; nothing of it is used.</summary>
    internal static class GameEvents { }
}
