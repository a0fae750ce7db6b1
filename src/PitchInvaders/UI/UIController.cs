using System;
using System.Collections.Generic;
using PitchInvaders.UI.Panels;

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
        /// Returns null when no panel of that type has registered; a registered panel destroyed
        /// since then compares equal to null, as any destroyed object does.
        /// </summary>
        public static T GetPanel<T>() where T : BasePanel
        {
            BasePanel panel;
            _panels.TryGetValue(typeof(T), out panel);
            return panel as T;
        }

        public static void Show<T>() where T : BasePanel
        {
            GetPanel<T>().Show();
        }

        public static void Hide<T>() where T : BasePanel
        {
            GetPanel<T>().Hide();
        }
    }
}
