/*
 * Supplies web part property descriptions from the assembly's resources by key, such as
 * "SiteContentWebPartDescription_TopSiteUrl", and repeats the lookup on every read so the text
 * follows the UI culture current at that time.
 */
using System;
using System.Web.UI.WebControls.WebParts;

namespace RaldeNo.SharePoint.WebControls {
    /// <summary>
    /// Marks a WebPart property as a description attribute.
    /// </summary> 
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class SPWebDescriptionAttribute : WebDescriptionAttribute {

        private string _attribute;

        public SPWebDescriptionAttribute(string attribute) {
            _attribute = attribute;
        }

        public override string Description {
            get {
                string descriptionValue = Utility.GetResourceString(_attribute);

                // A key with no entry is shown as is, not as blank text.
                if (string.IsNullOrEmpty(descriptionValue))
                    descriptionValue = _attribute;

                return (DescriptionValue = descriptionValue);
            }
        }
    }
}
