using System;
using System.Collections.Generic;
using PitchInvaders.UI.Panels;
using UnityEngine;

namespace PitchInvaders
{
    /// <summary>
    /// Finds panels by type for code that has no reference to them. Panels register themselves in
    /// BasePanel.Initialise, so a panel is only known once its Awake (or an outside Initialise)
    /// has run; one panel per type, the latest registration winning.
    /// </summary>
    public static class UIController
    {
        private static readonly Dictionary<Type, BasePanel> _panels = new Dictionary<Type, BasePanel>();

        public static void RegisterPanel(BasePanel panel)
        {
            _panels[panel.GetType()] = panel;
        }

        /// <summary>
        /// Only forgets the panel if it is still the one registered for its type, so a destroyed
        /// old panel cannot drop its replacement.
        /// </summary>
        public static void UnregisterPanel(BasePanel panel)
        {
            BasePanel registered;
            if (_panels.TryGetValue(panel.GetType(), out registered) && registered == panel)
            {
                _panels.Remove(panel.GetType());
            }
        }

        /// <summary>
        /// Returns null when no panel of that type has registered.
        /// </summary>
        public static T GetPanel<T>() where T : BasePanel
        {
            BasePanel panel;
            _panels.TryGetValue(typeof(T), out panel);
            return panel as T;
        }

        public static void Show<T>() where T : BasePanel
        {
            T panel = GetPanel<T>();
            if (panel == null)
            {
                Debug.LogWarning("UIController: no " + typeof(T).Name + " is registered to show.");
                return;
            }

            panel.Show();
        }

        public static void Hide<T>() where T : BasePanel
        {
            T panel = GetPanel<T>();
            if (panel == null)
            {
                Debug.LogWarning("UIController: no " + typeof(T).Name + " is registered to hide.");
                return;
            }

            panel.Hide();
        }
    }
}
