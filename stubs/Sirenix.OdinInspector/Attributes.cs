// Stand-in for Sirenix Odin Inspector: its inspector attributes only, as plain attributes that do nothing.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class OdinAttribute : Attribute { }

    public class RequiredAttribute : OdinAttribute { }
    public class ReadOnlyAttribute : OdinAttribute { }
    public class ShowInInspectorAttribute : OdinAttribute { }
    public class FoldoutGroupAttribute : OdinAttribute { public FoldoutGroupAttribute(string name, bool expanded = false) { } }
    public class BoxGroupAttribute : OdinAttribute { public BoxGroupAttribute(string groupName, bool showLabel = true) { } }
    public class LabelTextAttribute : OdinAttribute { public LabelTextAttribute(string text) { } }
    public class MinValueAttribute : OdinAttribute { public MinValueAttribute(double minValue) { } }
    public class MaxValueAttribute : OdinAttribute { public MaxValueAttribute(double maxValue) { } }
    public class PropertyOrderAttribute : OdinAttribute { public PropertyOrderAttribute(float order) { } }
    public class ShowIfAttribute : OdinAttribute { public ShowIfAttribute(string condition, object optionalValue = null) { } }
    public class HideIfAttribute : OdinAttribute { public HideIfAttribute(string condition, object optionalValue = null) { } }
    public class ValueDropdownAttribute : OdinAttribute { public ValueDropdownAttribute(string valuesGetter) { } }
    public class ValidateInputAttribute : OdinAttribute { public ValidateInputAttribute(string condition, string defaultMessage = null) { } }
    public class ButtonAttribute : OdinAttribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(string name) { }
        public ButtonAttribute(string name, ButtonSizes buttonSize) { }
    }
}

namespace Sirenix.Serialization
{
    /// <summary>
    /// Nothing reads this attribute here, whereas Odin's serializer saves a member so marked even
    /// where Unity's own serialization would not.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public class OdinSerializeAttribute : System.Attribute { }
}
