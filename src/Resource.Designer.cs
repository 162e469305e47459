namespace RaldeNo.SharePoint {
    using System.Diagnostics;
    using System.Resources;
    using System.Globalization;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode()]
    internal class Resource {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resource() {
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new ResourceManager("RaldeNo.SharePoint.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to If true, all child folders of all sites will be expanded in treeview..
        /// </summary>
        internal static string SiteContentWebPartDescription_ExpandMap {
            get {
                return ResourceManager.GetString("SiteContentWebPartDescription_ExpandMap", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to If true, discussion folders are included in the control; otherwise, discussion folders are not included..
        /// </summary>
        internal static string SiteContentWebPartDescription_IncludeDiscussionFolders {
            get {
                return ResourceManager.GetString("SiteContentWebPartDescription_IncludeDiscussionFolders", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to The cascading style sheet (CSS) class used to render all list items..
        /// </summary>
        internal static string SiteContentWebPartDescription_ListCssClass {
            get {
                return ResourceManager.GetString("SiteContentWebPartDescription_ListCssClass", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Gets or Sets the max number of levels this tree view should support..
        /// </summary>
        internal static string SiteContentWebPartDescription_MaxLevels {
            get {
                return ResourceManager.GetString("SiteContentWebPartDescription_MaxLevels", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to The cascading style sheet (CSS) class used to control nodes..
        /// </summary>
        internal static string SiteContentWebPartDescription_NodeCssClass {
            get {
                return ResourceManager.GetString("SiteContentWebPartDescription_NodeCssClass", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to If true in a discussion board type site, show discussion board folders as a child of the sub-web List; otherwise, do not show discussion folders as a child of the sub-web List..
        /// </summary>
        internal static string SiteContentWebPartDescription_ShowFolderChildren {
            get {
                return ResourceManager.GetString("SiteContentWebPartDescription_ShowFolderChildren", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to If true pick up any webs below the web in the hierarchy; otherwise, do not show any webs below the web in the hierarchy..
        /// </summary>
        internal static string SiteContentWebPartDescription_ShowWebChildren {
            get {
                return ResourceManager.GetString("SiteContentWebPartDescription_ShowWebChildren", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Gets or Sets the full URL used as the base of the site content map (defaults to the root level of the SharePoint site)..
        /// </summary>
        internal static string SiteContentWebPartDescription_TopSiteUrl {
            get {
                return ResourceManager.GetString("SiteContentWebPartDescription_TopSiteUrl", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Expand map.
        /// </summary>
        internal static string SiteContentWebPartDisplayName_ExpandMap {
            get {
                return ResourceManager.GetString("SiteContentWebPartDisplayName_ExpandMap", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Include discussion folders.
        /// </summary>
        internal static string SiteContentWebPartDisplayName_IncludeDiscussionFolders {
            get {
                return ResourceManager.GetString("SiteContentWebPartDisplayName_IncludeDiscussionFolders", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Max Levels.
        /// </summary>
        internal static string SiteContentWebPartDisplayName_MaxLevels {
            get {
                return ResourceManager.GetString("SiteContentWebPartDisplayName_MaxLevels", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Show folder children.
        /// </summary>
        internal static string SiteContentWebPartDisplayName_ShowFolderChildren {
            get {
                return ResourceManager.GetString("SiteContentWebPartDisplayName_ShowFolderChildren", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Show webs.
        /// </summary>
        internal static string SiteContentWebPartDisplayName_ShowWebChildren {
            get {
                return ResourceManager.GetString("SiteContentWebPartDisplayName_ShowWebChildren", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Top site URL.
        /// </summary>
        internal static string SiteContentWebPartDisplayName_TopSiteUrl {
            get {
                return ResourceManager.GetString("SiteContentWebPartDisplayName_TopSiteUrl", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Configuration properties.
        /// </summary>
        internal static string SPCategory_Configuration {
            get {
                return ResourceManager.GetString("SPCategory_Configuration", resourceCulture);
            }
        }
    }
}
