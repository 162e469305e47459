/*
 * Supplies web part property display names from the assembly's resources by key on each read, so
 * "SiteContentWebPartDisplayName_MaxLevels" becomes "Max Levels".
 */
using System;
using System.Web.UI.WebControls.WebParts;

namespace RaldeNo.SharePoint.WebControls {
    /// <summary>
    /// Marks a WebPart property as a display name attribute.
    /// </summary> 
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class SPWebDisplayNameAttribute : WebDisplayNameAttribute {

        private string _attribute;

        public SPWebDisplayNameAttribute(string attribute) {
            _attribute = attribute;
        }

        public override string DisplayName {
            get {
                string displayNameValue = Utility.GetResourceString(_attribute);

                // Without a resource entry, the key itself becomes the label.
                if (string.IsNullOrEmpty(displayNameValue))
                    displayNameValue = _attribute;

                // Also stores the resolved name in the base class's DisplayNameValue.
                return (DisplayNameValue = displayNameValue);
            }
        }
    }
}
