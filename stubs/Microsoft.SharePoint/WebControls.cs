// Stand-in for SharePoint's SPHierarchyDataSourceControl (namespace
// Microsoft.SharePoint.WebControls): the site's webs, lists and folders as a hierarchical data
// source, read from the request's SPContext.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Xml.Linq;

namespace Microsoft.SharePoint.WebControls {
    /// <summary>
    /// Hierarchical data source over the webs, lists and folders of the current site.
    /// </summary>
    public class SPHierarchyDataSourceControl : HierarchicalDataSourceControl {

        public bool IncludeDiscussionFolders { get; set; }

        public bool ShowDocLibChildren { get; set; }

        public bool ShowFolderChildren { get; set; }

        public bool ShowListChildren { get; set; }

        public bool ShowWebChildren { get; set; }

        /// <summary>
        /// "Web" starts the hierarchy at the current web when RootWebId names none.
        /// </summary>
        public string RootContextObject { get; set; }

        /// <summary>
        /// The ID of the web that the hierarchy starts at.
        /// </summary>
        public string RootWebId { get; set; }

        /// <summary>
        /// Returns the view whose Select gives the root level.
        /// </summary>
        /// <param name="viewPath">Unused: every path gives the root level.</param>
        public HierarchicalDataSourceView GetHierarchicalViewPublic(string viewPath) {
            return GetHierarchicalView(viewPath);
        }

        protected override HierarchicalDataSourceView GetHierarchicalView(string viewPath) {
            return new SPHierarchyDataSourceView(this);
        }

        /// <summary>
        /// The root level: the web whose ID is RootWebId, else, for RootContextObject "Web", the
        /// current web; else nothing.
        /// </summary>
        internal SPHierarchyEnumerable SelectRoot() {
            SPContext context = SPContext.Current;
            SPWeb root = context.Site.Webs.FirstOrDefault(web => web.ID.ToString() == RootWebId);
            if (root == null && RootContextObject == "Web")
                root = context.Web;

            SPHierarchyEnumerable level = new SPHierarchyEnumerable();
            if (root != null)
                level.Add(new SPHierarchyNode(this, root.Element));
            return level;
        }
    }

    /// <summary>
    /// The view of an SPHierarchyDataSourceControl.
    /// </summary>
    internal class SPHierarchyDataSourceView : HierarchicalDataSourceView {

        private readonly SPHierarchyDataSourceControl _owner;

        public SPHierarchyDataSourceView(SPHierarchyDataSourceControl owner) {
            _owner = owner;
        }

        public override IHierarchicalEnumerable Select() {
            return _owner.SelectRoot();
        }
    }

    /// <summary>
    /// One level of the hierarchy; resolves a node of any level.
    /// </summary>
    internal class SPHierarchyEnumerable : List<SPHierarchyNode>, IHierarchicalEnumerable {

        public IHierarchyData GetHierarchyData(object enumeratedItem) {
            return enumeratedItem as IHierarchyData;
        }
    }

    /// <summary>
    /// A web, list or folder of the site file.
    /// </summary>
    internal class SPHierarchyNode : IHierarchyData {

        private readonly SPHierarchyDataSourceControl _owner;
        private readonly XElement _element;

        public SPHierarchyNode(SPHierarchyDataSourceControl owner, XElement element) {
            _owner = owner;
            _element = element;
        }

        public string Name {
            get { return (string)_element.Attribute("Name"); }
        }

        public string ServerRelativeUrl {
            get { return (string)_element.Attribute("Url"); }
        }

        public bool HasChildren {
            get { return ChildElements().Any(); }
        }

        public object Item {
            get { return this; }
        }

        public string Path {
            get { return ServerRelativeUrl; }
        }

        /// <summary>
        /// "Web", "List" or "Folder".
        /// </summary>
        public string Type {
            get { return _element.Name.LocalName; }
        }

        public IHierarchicalEnumerable GetChildren() {
            SPHierarchyEnumerable children = new SPHierarchyEnumerable();
            children.AddRange(ChildElements().Select(element => new SPHierarchyNode(_owner, element)));
            return children;
        }

        public IHierarchyData GetParent() {
            return _element.Parent == null ? null : new SPHierarchyNode(_owner, _element.Parent);
        }

        /// <summary>
        /// A web's sub-webs (when ShowWebChildren) then its lists; a list's folders, when the
        /// owner's settings show them for its type; a folder's sub-folders.
        /// </summary>
        private IEnumerable<XElement> ChildElements() {
            if (Type == "Web") {
                IEnumerable<XElement> webs = _owner.ShowWebChildren ? _element.Elements("Web") : Enumerable.Empty<XElement>();
                return webs.Concat(_element.Elements("List"));
            }
            if (Type == "List" && !ShowsFolders())
                return Enumerable.Empty<XElement>();
            return _element.Elements("Folder");
        }

        private bool ShowsFolders() {
            string listType = (string)_element.Attribute("Type");
            if (!_owner.ShowFolderChildren)
                return false;
            if (listType == "DocumentLibrary")
                return _owner.ShowDocLibChildren;
            return _owner.ShowListChildren && (listType != "DiscussionBoard" || _owner.IncludeDiscussionFolders);
        }
    }
}
