using System;
using System.Reflection;
using System.Resources;

namespace RaldeNo.SharePoint {
    /// <summary>
    /// Utility helper functions.
    /// </summary>
    public static class Utility {

        /// <summary>
        /// Default namespace of the project.
        /// </summary>
        public const string DefaultNamespace = "RaldeNo.SharePoint";

        /// <summary>
        /// The default resource string return helper. 
        /// </summary>
        /// <param name="stringId">The resource identifier to return.</param>
        /// <returns>Culture specific string value of the resource.</returns>
        public static string GetResourceString(string stringId) {
            // Looks up the key in the project-wide resource file for the current UI culture; an
            // unknown key yields null.
            return ResourceManager.GetString(stringId);
        }

        /// <summary>
        /// String return helper. 
        /// </summary>
        /// <param name="rm">The resource manager representing the target resource.</param>
        /// <param name="stringId">The resource identifier to return.</param>
        /// <returns>Culture specific string value of the resource.</returns>
        public static string GetResourceString(ResourceManager rm, string stringId) {
            // A null manager falls back to the default project resource file instead of throwing.
            if (null == rm)
                return GetResourceString(stringId);

            // Returns null when the key is not present in the given manager's resources.
            return rm.GetString(stringId);
        }

        /// <summary>
        /// The resource manager referencing the resource file.
        /// Allows reference to a different resource file, based on the recommended format: 
        /// [project root namespace] + Resource.
        /// </summary>
        public static ResourceManager ResourceManager = new ResourceManager(string.Format("{0}.Resource", RaldeNo.SharePoint.Utility.DefaultNamespace), typeof(Utility).Assembly);

    }
}
