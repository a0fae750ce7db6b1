// Stand-in for Sirenix.OdinInspector's inspector attributes; all inert.
using System;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType
    {
        /// <summary>
        /// Only Info is defined in this stub; Odin's enum also has None, Warning and Error.
        /// </summary>
        Info
    }

    public sealed class PropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// The order is dropped here, unlike Odin, which keeps it in the attribute's Order field.
        /// </summary>
        public PropertyOrderAttribute(float order)
        {
        }
    }

    /// <summary>Marks a method as an inspector button (here: called directly by tests and the host).</summary>
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(string name)
        {
        }
    }

    public sealed class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group)
        {
        }
    }

    public sealed class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName)
        {
        }

        public bool Expanded { get; set; }
    }

    public sealed class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message)
        {
        }

        public InfoMessageType InfoMessageType { get; set; }
    }

    public sealed class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string methodName)
        {
        }
    }

    public sealed class InlinePropertyAttribute : Attribute
    {
        public int LabelWidth { get; set; }
    }

    public sealed class HorizontalGroupAttribute : Attribute
    {
    }
}
