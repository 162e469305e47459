/*
 * Looks up a category name in the assembly's resource strings, so "SPCategory_Configuration" shows
 * as "Configuration properties"; names with no entry go to the framework's own lookup.
 */
using System;
using System.ComponentModel;

namespace RaldeNo.SharePoint.ComponentModel {
    /// <summary>
    /// Top-level component's attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class SPCategoryAttribute : CategoryAttribute {
        public SPCategoryAttribute(string attribute) : base(attribute) { }

        protected override string GetLocalizedString(string value) {
            string categoryValue = Utility.GetResourceString(value);

            // A null or empty result means the key has no resource entry.
            if (string.IsNullOrEmpty(categoryValue))
                return base.GetLocalizedString(value);

            return categoryValue;
        }
    }
}
