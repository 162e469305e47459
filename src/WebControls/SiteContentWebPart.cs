using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI.WebControls;
using System.ComponentModel;
using RaldeNo.SharePoint.ComponentModel;
using RaldeNo.SharePoint.WebControls;

namespace RaldeNo.SharePoint.WebControls
{
    /// <summary>
    /// Web part that renders the site hierarchy as nested HTML lists whose expandable nodes are
    /// toggled client-side by the included script.
    /// </summary>
    public class SiteContentWebPart : System.Web.UI.WebControls.WebParts.WebPart
    {
        private bool _expandMap = true;
        private bool _showFolderChildren = true;
        private bool _showWebChildren = true;

        //
        // Embedded script resources
        const string FilePathSiteContent = "ClientScripts.SiteContentWebPart.js";

        //
        // Web control constant strings
        const string JSBlockKeySiteContent = "JSBlockKeySiteMap";
        /// <summary>
        /// Include and block keys are registered against the Page type, so several instances on one
        /// page share a single script include and one image-variable block.
        /// </summary>
        const string JSIncludeKeySiteContent = "JSIncludeKeySiteMap";

        const string ImagePathFormatString =
            "{0}/images/{1}";

        /// <summary>
        /// Defines the global open/closed image markup the client toggle script swaps in; {0} is
        /// the class resource path.
        /// </summary>
        const string JavaScriptBlockFormatString =
            "\r\ng_strImgChannelOpenHTML = \"<img src='{0}/images/node-open.gif' style='border-width:0px;'>\";\r\n" +
            "g_strImgChannelClosedHTML = \"<img src='{0}/images/node-closed.gif' style='border-width:0px;'>\";\r\n";

        /// <summary>
        /// Child list id is ClientID plus a per-instance counter, e.g. "ctl00_wp1_3", so it stays
        /// unique across parts; the onClick handler must build the same id.
        /// </summary>
        const string ListOpenHtmlFormatString =
            "\r\n<ul id=\"{0}_{1}\" style=\"display: {2};\" style=\"\">";
        const string OnClickJavaScriptFormatString =
            "toggleLayer('{0}_{1}');return false";
        const string TopListOpenHtmlFormatString =
            "<ul{0}>";

        const string DisplayBlock = "block";
        const string DisplayNone = "none";
        const string ListCloseHtml = "\n</ul>";
        const string ListItemOpenHtml = "\n<li>";
        const string ListItemCloseHtml = "</li>";
        private const string ToggleImageIDSuffix = "x";

        //
        // Hierarchical (DSO) class used
        IHierarchicalEnumerable _dataItems;
        /// <summary>
        /// Defaults to false, so discussion folders are hidden unless enabled.
        /// </summary>
        bool _includeDiscussionFolders;
        /// <summary>
        /// Zero means no depth limit; see IsNodeExpandable.
        /// </summary>
        private int _maxLevels;
        /// <summary>
        /// Counter that numbers expandable nodes; incremented before use, so the first id is 1.
        /// </summary>
        private int _parentCount;
        /// <summary>
        /// Either "block" or "none", set once in CreateChildControls and applied to every child
        /// list.
        /// </summary>
        private string _displayOnLoad;
        private string _imageUrl;

        private string _listCssClass;

        private string _nodeCssClass;
        private string _topSiteUrl;

        /// <summary>
        /// Gets or Sets the full URL used as the base of the site content map (defaults to the 
        /// root level of the SharePoint site).
        /// </summary>
        [SPCategory("SPCategory_Configuration")]
        [SPWebDescription("SiteContentWebPartDescription_TopSiteUrl")]
        [WebBrowsable(true)]
        [Personalizable(PersonalizationScope.Shared)]
        [SPWebDisplayName("SiteContentWebPartDisplayName_TopSiteUrl")]
        public string TopSiteUrl {
            get { return _topSiteUrl; }
            set { _topSiteUrl = value; }
        }

        /// <summary>
        /// Gets or Sets initial display state to open (expanded) site map or closed (collapsed).
        /// </summary>
        [SPWebDisplayName("SiteContentWebPartDisplayName_ExpandMap")]
        [SPWebDescription("SiteContentWebPartDescription_ExpandMap")]
        [SPCategory("SPCategory_Configuration")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        public bool ExpandMap {
            get { return _expandMap; }
            set { _expandMap = value; }
        }

        /// <summary>
        /// Gets or Sets pick up any webs below the web in the hierarchy; otherwise, 
        /// do not show any webs below the web in the hierarchy.
        /// </summary>
        [SPWebDisplayName("SiteContentWebPartDisplayName_ShowWebChildren")]
        [Personalizable(PersonalizationScope.Shared)]
        [SPCategory("SPCategory_Configuration")]
        [WebBrowsable(true)]
        [SPWebDescription("SiteContentWebPartDescription_ShowWebChildren")]
        public bool ShowWebChildren {
            get { return _showWebChildren; }
            set { _showWebChildren = value; }
        }

        /// <summary>
        /// Gets or Sets discussion board folders as a child of the sub-web List; 
        /// otherwise, do not show discussion folders as a child of the sub-web List.
        /// </summary>
        [SPWebDisplayName("SiteContentWebPartDisplayName_ShowFolderChildren")]
        [SPWebDescription("SiteContentWebPartDescription_ShowFolderChildren")]
        [SPCategory("SPCategory_Configuration")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        public bool ShowFolderChildren {
            get { return _showFolderChildren; }
            set { _showFolderChildren = value; }
        }

        /// <summary>
        /// Gets or Sets whether discussion folders are included in the control; 
        /// otherwise, discussion folders are not included. 
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        [SPCategory("SPCategory_Configuration")]
        [WebBrowsable(true)]
        [SPWebDisplayName("SiteContentWebPartDisplayName_IncludeDiscussionFolders")]
        [SPWebDescription("SiteContentWebPartDescription_IncludeDiscussionFolders")]
        public bool IncludeDiscussionFolders {
            get { return _includeDiscussionFolders; }
            set { _includeDiscussionFolders = value; }
        }

        /// <summary>
        /// Gets or Sets the max number of levels this tree view should support.
        /// </summary>
        [Personalizable(PersonalizationScope.Shared)]
        [SPWebDescription("SiteContentWebPartDescription_MaxLevels")]
        [SPCategory("SPCategory_Configuration")]
        [WebBrowsable(true)]
        [SPWebDisplayName("SiteContentWebPartDisplayName_MaxLevels")]
        public int MaxLevels {
            get { return _maxLevels; }
            set { _maxLevels = value; }
        }

        /// <summary>
        /// Gets or Sets the cascading style sheet (CSS) class used to render all list items. 
        /// </summary>
        [WebBrowsable(true)]
        [SPCategory("SPCategory_Configuration")]
        [Personalizable(PersonalizationScope.Shared)]
        [SPWebDescription("SiteContentWebPartDescription_ListCssClass")]
        public string ListCssClass {
            get { return _listCssClass; }
            set { _listCssClass = value; }
        }

        /// <summary>
        /// Gets or Sets the cascading style sheet (CSS) class used to control nodes.
        /// </summary>
        [SPCategory("SPCategory_Configuration")]
        [SPWebDescription("SiteContentWebPartDescription_NodeCssClass")]
        [Personalizable(PersonalizationScope.Shared)]
        [WebBrowsable(true)]
        public string NodeCssClass {
            get { return _nodeCssClass; }
            set { _nodeCssClass = value; }
        }

        /// <summary>
        /// Gets the path to the image folder.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            // Get the path to the image folder.
            _imageUrl = SPWebPartManager.GetClassResourcePath(SPContext.Current.Web,
                this.GetType());
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);  

            ClientScriptManager clientsm =
                Page.ClientScript;
            
            // Registering only when absent keeps one include per page even when several instances
            // are present.
            if (!clientsm.IsClientScriptIncludeRegistered(
                    typeof(Page), JSIncludeKeySiteContent)) {
                // The resource name must match the embedded script's manifest name: default
                // namespace plus relative path.
                string url = clientsm.GetWebResourceUrl(
                    GetType(), String.Format("{0}.{1}", Utility.DefaultNamespace, FilePathSiteContent));
                clientsm.RegisterClientScriptInclude(
                    typeof(Page), JSIncludeKeySiteContent, url);
            }
           
            if (!clientsm.IsClientScriptBlockRegistered(
                typeof(Page), JSBlockKeySiteContent)) {

                // Uses _imageUrl set in OnInit, so OnInit must run before this.
                string scriptBlock = String.Format(JavaScriptBlockFormatString,
                   _imageUrl);
                // The final true makes ASP.NET wrap the block in script tags.
                clientsm.RegisterClientScriptBlock(
                    typeof(Page), JSBlockKeySiteContent, scriptBlock, true);
            }
        }

        /// <summary>
        /// Activates and executes the control.
        /// </summary>
        protected override void CreateChildControls() {
            // Any exception while building the tree is caught and its message rendered in place of
            // the list, so a partial list may precede it.
            base.CreateChildControls();

            // Initialize display based on persisted property, which is applied after OnInit
            if (_expandMap) {
                // All sublists start in the same state; per-node expansion is not persisted.
                _displayOnLoad = DisplayBlock;
            }
            else {
                _displayOnLoad = DisplayNone;
            }

            try {
                InitDataSourceControl();

                string classAttribute = String.Empty;
                if (!String.IsNullOrEmpty(_listCssClass)) {
                    classAttribute = String.Format(" class=\"{0}\"", SPEncode.HtmlEncode(_listCssClass));
                }

                // The class attribute is added only when a CSS class is set, to avoid an empty
                // class="".
                Controls.Add(new LiteralControl(String.Format(TopListOpenHtmlFormatString, 
                    classAttribute)));

                IHierarchyData node;
                foreach (object childItem in _dataItems) {
                    node = _dataItems.GetHierarchyData(childItem);
                    // Top-level items count as level 1 for the MaxLevels check.
                    RenderNode(node, 1);
                }

                Controls.Add(new LiteralControl(ListCloseHtml));
            }
            catch (Exception ex) {
                Controls.Add(new LiteralControl(ex.Message));
            }
        }

        /// <summary>
        /// Creates the SPHierarchyDataSourceControl used to retrieve data for the control.
        /// </summary>
        private void InitDataSourceControl() {

            SPHierarchyDataSourceControl dataSourceControl =
                new SPHierarchyDataSourceControl();
            dataSourceControl.IncludeDiscussionFolders = _includeDiscussionFolders;
            // Document library and list children are always included; only folder and web children
            // are configurable.
            dataSourceControl.ShowDocLibChildren = true;
            dataSourceControl.ShowFolderChildren = _showFolderChildren;
            dataSourceControl.ShowListChildren = true;
            dataSourceControl.ShowWebChildren = _showWebChildren;

            // With no top site URL the tree starts at the current web.
            if (string.IsNullOrEmpty(_topSiteUrl)) {
                // Set the data source control to use the web object mode 
                // (versus site collection or folder) and start at the current site
                dataSourceControl.RootContextObject = "Web";
            }
            else {
                // OpenWeb resolves the URL within the current site collection; the web is disposed
                // when the block ends, after only its ID is copied out.
                using (SPWeb topSite = 
                    SPContext.Current.Site.OpenWeb(_topSiteUrl)) {

                    // If no web comes back, it falls back to the current web rather than leaving
                    // the root unset.
                    if (topSite == null) {
                        // Set the data source control to use the web object mode 
                        // (versus site collection or folder) and start at the current site
                        dataSourceControl.RootContextObject = "Web";
                    }
                    else {
                        // Set the root web object to the environment's web object
                        dataSourceControl.RootWebId = topSite.ID.ToString();
                    }
                }
            }
            // Empty view path selects the root level of the configured hierarchy.
            HierarchicalDataSourceView view = dataSourceControl.GetHierarchicalViewPublic("");
            _dataItems = view.Select();

        }

        /// <summary>
        /// Recursive method that renders a single site's data as a set of HTML hyperlinks.
        /// Inspects node for children and when such children are found (and permitted/allowed), 
        /// calls itself to render each child item.
        /// </summary>
        /// <param name="node">The IHierarchyData node containing data to render.</param>
        /// <param name="level">The level on the hierarchy of the current node being rendered 
        ///                     used to enforce the max 'depth' of levels supported 
        ///                     as indicated by _maxLevels.</param>
        private void RenderNode(IHierarchyData node, int level) {
            // Null nodes from GetHierarchyData are skipped silently.
            if (node == null) {
                return;
            }
            if (IsNodeExpandable(node, level)) {
                RenderNodeHasChildren(node, level);
            }
            else {
                RenderNodeHasNoChildren(node);
            }
        }

        /// <summary>
        /// Analyzes node returing true or false indicating whether or not the 
        /// current node level is expandable.
        /// Used to determine whether or not to render a parent node with an expand/collapse 
        /// image and link or child node with a 'leaf node' image and no collapse functionality.
        /// </summary>
        /// <param name="node">The IHierarchyData node containing data to render.</param>
        /// <param name="level">The level on the hierarchy of the current node being analyzed.</param>
        /// <returns>True or false indicating whether or not the supplied node is expandable.</returns>
        private bool IsNodeExpandable(IHierarchyData node, int level) {
            if (node.HasChildren == false) {
                return false;
            }
            // Nodes at or beyond MaxLevels render as leaves, e.g. with MaxLevels 2 a level-2 node
            // with children gets no toggle; 0 disables the limit.
            if (level >= _maxLevels && _maxLevels != 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Renders a single node that has no children.
        /// </summary>
        /// <param name="node">A IHierarchyData node that includes the data to render.</param>
        private void RenderNodeHasNoChildren(IHierarchyData node) {
            Controls.Add(new LiteralControl(ListItemOpenHtml));
            HtmlImage treeImage = new HtmlImage();
            treeImage.Src = String.Format(
                ImagePathFormatString, _imageUrl, "node.gif");
            Controls.Add(treeImage);
            
            Controls.Add(new LiteralControl(" "));
            RenderNodeItem(node);
            Controls.Add(new LiteralControl(ListItemCloseHtml));
        }

        /// <summary>
        /// Renders a single node that has children with an expand/compress icon.
        /// </summary>
        /// <param name="node">IHierarchyData node that includes the data to render.</param>
        /// <param name="level">Current level within the tree view.</param>
        private void RenderNodeHasChildren(IHierarchyData node, int level) {
            // Ids follow render order, so the same hierarchy produces the same ids on each
            // request.
            _parentCount++;
            string uniqueControlId = _parentCount.ToString();

            Controls.Add(new LiteralControl(ListItemOpenHtml));

            HyperLink collapseImage = new HyperLink();
            // The "x" suffix keeps the toggle link's id apart from the sublist's id built from the
            // same counter.
            collapseImage.ID = uniqueControlId + ToggleImageIDSuffix;
            // The no-op URL keeps the link from navigating; the onClick handler also returns
            // false.
            collapseImage.NavigateUrl = "javascript:void(null);";

            collapseImage.Attributes["onClick"] =
                String.Format(OnClickJavaScriptFormatString,
                ClientID, uniqueControlId);

            // Initial icon matches _displayOnLoad so the icon and sublist visibility agree before
            // any click.
            if (_expandMap) {
                collapseImage.ImageUrl = String.Format(ImagePathFormatString, 
                    _imageUrl, "node-open.gif");
            }
            else {
                collapseImage.ImageUrl = String.Format(ImagePathFormatString, 
                    _imageUrl, "node-closed.gif");
            }
            Controls.Add(collapseImage);

            Controls.Add(new LiteralControl(" "));
            RenderNodeItem(node);

            // The sublist is opened after the node link and closed after all children, so nesting
            // mirrors the hierarchy.
            Controls.Add(new LiteralControl(
                String.Format(ListOpenHtmlFormatString,
                ClientID, uniqueControlId, _displayOnLoad)));

            IHierarchicalEnumerable childNodes = node.GetChildren();
            if (childNodes != null) {
                IHierarchyData child;
                foreach (object childItem in childNodes) {
                    // Children are resolved through the root enumerable rather than childNodes.
                    child = _dataItems.GetHierarchyData(childItem);
                    // Depth rises by one per nesting so IsNodeExpandable can enforce MaxLevels.
                    RenderNode(child, level + 1);
                }
            }
            Controls.Add(new LiteralControl(ListCloseHtml));
            Controls.Add(new LiteralControl(ListItemCloseHtml));
        }

        /// <summary>
        /// Renders a single node item (a hyperlink) as part of the tree hierarchy.
        /// </summary>
        /// <param name="node">The IHierarchyData containing the data to render as a hyperlink element.</param>
        private void RenderNodeItem(IHierarchyData node) {
            string name     = GetPropertyDescriptorValue(node, "Name");
            string hyperlink = GetPropertyDescriptorValue(node, "ServerRelativeUrl");
            // A node without a name or URL renders no link, but its icon and list item are still
            // emitted by the caller.
            if (String.IsNullOrEmpty(name) || 
                String.IsNullOrEmpty(hyperlink)) {
                return;
            }

            HyperLink hyperlinkControl = new HyperLink();
            hyperlinkControl.CssClass = _nodeCssClass;

            hyperlinkControl.NavigateUrl = hyperlink;
            // The name is HTML-encoded before being set as link text.
            hyperlinkControl.Text = SPEncode.HtmlEncode(name);

            Controls.Add(hyperlinkControl);
        }

        /// <summary>
        /// Extracts the given node's property (specified by propertyName) and returns the 
        /// value of the property or null none could be found.
        /// </summary>
        /// <param name="node">IHierarchyData node containing the properties to inspect.</param>
        /// <param name="propertyName">Name of the property's value to extract from node.</param>
        /// <returns>String that is the value of the node's indicated property or null.</returns>
        private String GetPropertyDescriptorValue(IHierarchyData node, string propertyName) {
            PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(node);

            if (propertyCollection.Count >= 1) {
                foreach (PropertyDescriptor propertyDescriptor in propertyCollection) {
                    // Property names match case-insensitively, so "name" and "Name" are treated
                    // alike.
                    if (String.Compare(propertyDescriptor.Name, propertyName,
                        StringComparison.InvariantCultureIgnoreCase) == 0) {
                        // Convert.ToString turns a null property value into an empty string, which
                        // callers treat as missing.
                        return Convert.ToString(propertyDescriptor.GetValue(node));
                    }
                }
            }
            // Null means no property of that name exists on the node.
            return null;
        }
    }
}
