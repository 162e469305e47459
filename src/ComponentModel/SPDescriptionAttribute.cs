/*
 * Treats the constructor argument as a resource key and resolves it on every read of Description,
 * falling back to the key itself so that an unlocalized key still shows as text.
 */
using System;
using System.ComponentModel;

namespace RaldeNo.SharePoint.ComponentModel {
    /// <summary>
    /// Top-level component's attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class SPDescriptionAttribute : DescriptionAttribute {
        private string _attribute;

        public SPDescriptionAttribute(string attribute) {
            _attribute = attribute;
        }

        public override string Description {
            get {
                string descriptionValue = Utility.GetResourceString(_attribute);

                if (string.IsNullOrEmpty(descriptionValue))
                    descriptionValue = _attribute;

                // Storing the result keeps the base class's DescriptionValue in step with the
                // resolved text.
                return (DescriptionValue = descriptionValue);
            }
        }
    }
}
