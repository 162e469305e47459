// Stand-in for SharePoint's SPEncode (namespace Microsoft.SharePoint.Utilities): hands on to
// System.Web's HTML encoding.
using System.Web;

namespace Microsoft.SharePoint.Utilities {
    /// <summary>
    /// Encoding helpers.
    /// </summary>
    public static class SPEncode {

        /// <summary>
        /// Returns the text HTML-encoded.
        /// </summary>
        public static string HtmlEncode(string strToEncode) {
            return HttpUtility.HtmlEncode(strToEncode);
        }
    }
}
