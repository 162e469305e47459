/*
 * Hosts the example web application in its own ASP.NET application domain, so tests can request
 * pages in-process. Create copies the example's page, config and site file plus the built
 * assemblies into a fresh temporary directory and creates the host there. Get then runs each
 * request through HttpRuntime and returns the response text. Instance builds the host once,
 * lazily, for all tests.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace RaldeNo.SharePoint.Tests {
    /// <summary>
    /// Runs requests against a copy of example/ in-process, with the test output as its bin/.
    /// </summary>
    public class PageHost : MarshalByRefObject {

        private static readonly Lazy<PageHost> _host = new Lazy<PageHost>(Create);

        /// <summary>
        /// The shared host of all the tests.
        /// </summary>
        public static PageHost Instance {
            get { return _host.Value; }
        }

        private static PageHost Create() {
            string output = AppDomain.CurrentDomain.BaseDirectory;
            // The example folder sits four levels above the test output directory.
            string example = Path.GetFullPath(Path.Combine(output, "..", "..", "..", "..", "example"));
            string appDir = Path.Combine(Path.GetTempPath(), "RaldeNo.SharePoint.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(appDir, "App_Data"));
            Directory.CreateDirectory(Path.Combine(appDir, "bin"));
            foreach (string file in new[] { "Default.aspx", "web.config", Path.Combine("App_Data", "site.xml") })
                File.Copy(Path.Combine(example, file), Path.Combine(appDir, file));
            // The test assembly must be in bin so the new domain can load PageHost.
            foreach (string file in new[] { "RaldeNo.SharePoint.dll", "Microsoft.SharePoint.dll", "RaldeNo.SharePoint.Tests.dll" })
                File.Copy(Path.Combine(output, file), Path.Combine(appDir, "bin", file));
            return (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", appDir);
        }

        /// <summary>
        /// Returns what the page answers to the query.
        /// </summary>
        public string Get(string page, string query) {
            StringWriter writer = new StringWriter();
            // The response body is written into writer.
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, writer));
            return writer.ToString();
        }

        /// <summary>
        /// Null gives an unlimited lease, so the cross-domain proxy never expires between tests.
        /// </summary>
        public override object InitializeLifetimeService() {
            return null;
        }
    }
}
