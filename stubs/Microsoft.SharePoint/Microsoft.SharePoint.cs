// Stand-in for SharePoint's server object model (namespace Microsoft.SharePoint), which no
// registry serves: the request's context, its site and the site's webs, read from the XML site
// file that web.config's appSettings name under SPContext.SiteFileKey.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Xml.Linq;

namespace Microsoft.SharePoint {
    /// <summary>
    /// The SharePoint context of the current request.
    /// </summary>
    public class SPContext {

        /// <summary>
        /// The appSettings key whose value is the app-relative path of the site file.
        /// </summary>
        public const string SiteFileKey = "SPSiteFile";

        private SPContext(SPSite site) {
            Site = site;
        }

        /// <summary>
        /// The context of the current request; the site file is read once a request, so the same
        /// site and webs serve all of its calls.
        /// </summary>
        public static SPContext Current {
            get {
                HttpContext http = HttpContext.Current;
                SPContext context = (SPContext)http.Items[typeof(SPContext)];
                if (context == null) {
                    string path = http.Server.MapPath(WebConfigurationManager.AppSettings[SiteFileKey]);
                    context = new SPContext(new SPSite(XElement.Load(path)));
                    http.Items[typeof(SPContext)] = context;
                }
                return context;
            }
        }

        /// <summary>
        /// The site collection of the request.
        /// </summary>
        public SPSite Site { get; private set; }

        /// <summary>
        /// The current web: the site's top web.
        /// </summary>
        public SPWeb Web {
            get { return Site.Webs[0]; }
        }
    }

    /// <summary>
    /// A site collection: the top web of the site file and every web below it.
    /// </summary>
    public class SPSite {

        internal SPSite(XElement topWeb) {
            Webs = topWeb.DescendantsAndSelf("Web").Select(element => new SPWeb(element)).ToList();
        }

        /// <summary>
        /// Every web of the site, the top web first.
        /// </summary>
        internal IList<SPWeb> Webs { get; private set; }

        /// <summary>
        /// Returns the web whose server-relative URL matches, leading and trailing slashes and case
        /// ignored, else null.
        /// </summary>
        /// <param name="strUrl">The server-relative URL of the web.</param>
        public SPWeb OpenWeb(string strUrl) {
            string url = strUrl.Trim('/');
            return Webs.FirstOrDefault(web => string.Equals(
                ((string)web.Element.Attribute("Url")).Trim('/'), url, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// A web of the site.
    /// </summary>
    public class SPWeb : IDisposable {

        internal SPWeb(XElement element) {
            ID = Guid.NewGuid();
            Element = element;
        }

        /// <summary>
        /// The web's identifier, fixed for the request.
        /// </summary>
        public Guid ID { get; private set; }

        /// <summary>
        /// The web's element in the site file.
        /// </summary>
        internal XElement Element { get; private set; }

        /// <summary>
        /// Nothing to release: the web lives as long as its request's context.
        /// </summary>
        public void Dispose() {
        }
    }
}
