// Stand-in for SharePoint's web part page types (namespace Microsoft.SharePoint.WebPartPages):
// the class resource path of a part, and a zone that renders the parts declared inside it.
using System;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace Microsoft.SharePoint.WebPartPages {
    /// <summary>
    /// The web part manager of SharePoint pages.
    /// </summary>
    public class SPWebPartManager {

        /// <summary>
        /// Returns the URL of the folder of a part's class resources: /wpresources/ followed by
        /// the name of the part's assembly.
        /// </summary>
        /// <param name="web">The web that the part is on.</param>
        /// <param name="type">The part's type.</param>
        public static string GetClassResourcePath(SPWeb web, Type type) {
            return "/wpresources/" + type.Assembly.GetName().Name;
        }
    }

    /// <summary>
    /// A zone that holds the web parts declared inside it and renders each part's child controls.
    /// </summary>
    public class WebPartZone : Control {

        protected override void Render(HtmlTextWriter writer) {
            foreach (Control control in Controls) {
                WebPart part = control as WebPart;
                if (part == null)
                    continue;
                foreach (Control child in part.Controls)
                    child.RenderControl(writer);
            }
        }
    }
}
