/*
 * Renders the content of a SharePoint site as a tree of nested HTML lists, built from literal and
 * link controls. OnInit finds the class resource path for images. OnLoad uses that path to
 * register the client script file and a script block, so OnInit has to run first.
 * CreateChildControls fixes the load-time display state, loads the hierarchy through
 * InitDataSourceControl, then walks the top-level items with RenderNode, which recurses through
 * parent and leaf rendering. The shared _parentCount gives each nested list a unique id that its
 * toggle link refers to.
 */
using System;
using System.Linq;
using Microsoft.SharePoint;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using RaldeNo.SharePoint.ComponentModel;
using System.ComponentModel;
using Microsoft.SharePoint.WebPartPages;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace RaldeNo.SharePoint.WebControls.WebParts
{
	public class SiteContentWebPart : WebPart
	{
		#region Constants

		/// <summary>
		/// Joined to Utility.DefaultNamespace in OnLoad to form the embedded resource name.
		/// </summary>
		private const string FilePathSiteContent = "ClientScripts.SiteContentWebPart.js";

		private const string JSBlockKeySiteContent = "JSBlockKeySiteMap";
		private const string JSIncludeKeySiteContent = "JSIncludeKeySiteMap";

		/// <summary>
		/// {0} is _imageUrl and {1} an icon file name, giving for example "&lt;resource
		/// path&gt;/images/node.gif".
		/// </summary>
		private const string ImagePathFormatString = "{0}/images/{1}";

		/// <summary>
		/// Sets two global script variables holding the open and closed icon HTML; {0} is the same
		/// resource path the server-rendered icons use.
		/// </summary>
		private const string JavaScriptBlockFormatString = 
			"\r\ng_strImgChannelOpenHTML = \"<img src='{0}/images/node-open.gif' style='border-width:0px;'>\";\r\n" + 
			"g_strImgChannelClosedHTML = \"<img src='{0}/images/node-closed.gif' style='border-width:0px;'>\";\r\n";

		/// <summary>
		/// The id joins the web part ClientID and the parent counter, for example ClientID "wp1"
		/// and counter 3 give "wp1_3"; {2} is "block" or "none".
		/// </summary>
		private const string ListOpenHtmlFormatString = "\r\n<ul id=\"{0}_{1}\" style=\"display: {2};\" style=\"\">";
		/// <summary>
		/// Builds the same "ClientID_counter" id as ListOpenHtmlFormatString, so each link targets
		/// its own child list; returning false cancels the click's navigation.
		/// </summary>
		private const string OnClickJavaScriptFormatString = "toggleLayer('{0}_{1}');return false";
		/// <summary>
		/// {0} is either empty or a class attribute with a leading space, so no stray space appears
		/// when no class is set.
		/// </summary>
		private const string TopListOpenHtmlFormatString = "<ul{0}>";

		private const string DisplayBlock = "block";
		private const string DisplayNone = "none";

		private const string ListCloseHtml = "\n</ul>";
		private const string ListItemOpenHtml = "\n<li>";
		private const string ListItemCloseHtml = "</li>";

		/// <summary>
		/// Appended to the counter to form the toggle link's server ID, for example "3x".
		/// </summary>
		private const string ToggleImageIDSuffix = "x";

		#endregion

		#region Members

		/// <summary>
		/// Set by InitDataSourceControl; used for the top-level loop and also to turn child items
		/// into IHierarchyData during recursion.
		/// </summary>
		private IHierarchicalEnumerable _dataItems;
		private bool _expandMap = true;
		private bool _showFolderChildren = true;
		private bool _showWebChildren = true;

		private bool _includeDiscussionFolders;
		/// <summary>
		/// Zero means no depth limit; see IsNodeExpandable.
		/// </summary>
		private int _maxLevels;

		/// <summary>
		/// Counts the expandable nodes rendered by this instance, starting at zero; each increment
		/// gives a new id suffix.
		/// </summary>
		private int _parentCount;

		/// <summary>
		/// "block" or "none", set in CreateChildControls before any nested list is emitted.
		/// </summary>
		private string _displayOnLoad;
		/// <summary>
		/// Set in OnInit; OnLoad and every icon URL depend on it.
		/// </summary>
		private string _imageUrl;
		private string _listCssClass;
		private string _nodeCssClass;
		private string _topSiteUrl;

		#endregion

		#region Properties

		[Personalizable(PersonalizationScope.Shared)]
		[SPWebDisplayName("SiteContentWebPartDisplayName_TopSiteUrl")]
		[SPCategory("SPCategory_Configuration")]
		[SPWebDescription("SiteContentWebPartDescription_TopSiteUrl")]
		[WebBrowsable(true)]
		public string TopSiteUrl
		{
			get
			{
				return _topSiteUrl;
			}
			set
			{
				_topSiteUrl = value;
			}
		}

		[Personalizable(PersonalizationScope.Shared)]
		[SPWebDescription("SiteContentWebPartDescription_ExpandMap")]
		[SPWebDisplayName("SiteContentWebPartDisplayName_ExpandMap")]
		[SPCategory("SPCategory_Configuration")]
		[WebBrowsable(true)]
		public bool ExpandMap
		{
			get
			{
				return _expandMap;
			}
			set
			{
				_expandMap = value;
			}
		}

		[Personalizable(PersonalizationScope.Shared)]
		[SPCategory("SPCategory_Configuration")]
		[SPWebDescription("SiteContentWebPartDescription_ShowWebChildren")]
		[SPWebDisplayName("SiteContentWebPartDisplayName_ShowWebChildren")]
		[WebBrowsable(true)]
		public bool ShowWebChildren
		{
			get
			{
				return _showWebChildren;
			}
			set
			{
				_showWebChildren = value;
			}
		}

		[Personalizable(PersonalizationScope.Shared)]
		[SPWebDisplayName("SiteContentWebPartDisplayName_ShowFolderChildren")]
		[SPWebDescription("SiteContentWebPartDescription_ShowFolderChildren")]
		[SPCategory("SPCategory_Configuration")]
		[WebBrowsable(true)]
		public bool ShowFolderChildren
		{
			get
			{
				return _showFolderChildren;
			}
			set
			{
				_showFolderChildren = value;
			}
		}

		[Personalizable(PersonalizationScope.Shared)]
		[SPWebDescription("SiteContentWebPartDescription_IncludeDiscussionFolders")]
		[SPCategory("SPCategory_Configuration")]
		[SPWebDisplayName("SiteContentWebPartDisplayName_IncludeDiscussionFolders")]
		[WebBrowsable(true)]
		public bool IncludeDiscussionFolders
		{
			get
			{
				return _includeDiscussionFolders;
			}
			set
			{
				_includeDiscussionFolders = value;
			}
		}

		/// <summary>
		/// Counts from 1 for the top-level items; 0 leaves depth unlimited.
		/// </summary>
		[Personalizable(PersonalizationScope.Shared)]
		[SPWebDescription("SiteContentWebPartDescription_MaxLevels")]
		[SPWebDisplayName("SiteContentWebPartDisplayName_MaxLevels")]
		[SPCategory("SPCategory_Configuration")]
		[WebBrowsable(true)]
		public int MaxLevels
		{
			get
			{
				return _maxLevels;
			}
			set
			{
				_maxLevels = value;
			}
		}

		[Personalizable(PersonalizationScope.Shared)]
		[SPWebDescription("SiteContentWebPartDescription_ListCssClass")]
		[SPCategory("SPCategory_Configuration")]
		[WebBrowsable(true)]
		public string ListCssClass
		{
			get
			{
				return _listCssClass;
			}
			set
			{
				_listCssClass = value;
			}
		}

		[Personalizable(PersonalizationScope.Shared)]
		[SPWebDescription("SiteContentWebPartDescription_NodeCssClass")]
		[SPCategory("SPCategory_Configuration")]
		[WebBrowsable(true)]
		public string NodeCssClass
		{
			get
			{
				return _nodeCssClass;
			}
			set
			{
				_nodeCssClass = value;
			}
		}

		#endregion

		#region Implementation of WebPart Methods

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			_imageUrl = SPWebPartManager.GetClassResourcePath(
				SPContext.Current.Web, 
				this.GetType());
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			ClientScriptManager csm = this.Page.ClientScript;

			// Register the JavaScript include.
			if (!csm.IsClientScriptIncludeRegistered(
				typeof(Page), 
				JSIncludeKeySiteContent))
			{
				// The resource name is built as "RaldeNo.SharePoint." plus the file path. It has
				// to match the embedded resource name in the assembly, or the include URL will
				// point at nothing.
				string url = csm.GetWebResourceUrl(
					this.GetType(), 
					string.Format("{0}.{1}",
						Utility.DefaultNamespace, 
						FilePathSiteContent));

				csm.RegisterClientScriptInclude(
					typeof(Page),
					JSIncludeKeySiteContent,
					url);
			}

			// Register the JavaScript block.
			if (!csm.IsClientScriptBlockRegistered(
				typeof(Page), 
				JSBlockKeySiteContent))
			{
				string script = 
					string.Format(JavaScriptBlockFormatString, _imageUrl);
				
				csm.RegisterClientScriptBlock(
					typeof(Page),
					JSBlockKeySiteContent,
					script,
					true);
			}
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();

			// The load-time display state is fixed here, after the settings are applied. Every
			// nested list is emitted with this value, and RenderNodeHasChildren picks the matching
			// open or closed icon from the same flag.
			if (_expandMap)
			{
				_displayOnLoad = DisplayBlock;
			}
			else
			{
				_displayOnLoad = DisplayNone;
			}

			// An exception stops the tree where it happened and appends its message as text;
			// markup added before it stays in Controls.
			try
			{
				InitDataSourceControl();

				string cssClass = string.Empty;

				if (!string.IsNullOrEmpty(_listCssClass))
				{
					cssClass = string.Format(" class=\"{0}\"", SPEncode.HtmlEncode(_listCssClass));
				}

				this.Controls.Add(
					new LiteralControl(
						string.Format(TopListOpenHtmlFormatString, cssClass)));

				// Top-level items render at level 1.
				foreach (object item in _dataItems)
				{
					IHierarchyData node = _dataItems.GetHierarchyData(item);

					RenderNode(node, 1);
				}

				this.Controls.Add(new LiteralControl(ListCloseHtml));
			}
			catch (Exception ex)
			{
				this.Controls.Add(new LiteralControl(ex.Message));
			}
		}

		#endregion

		#region Implementation

		private void InitDataSourceControl()
		{
			// Document libraries and lists always show their children; the other options come from
			// the web part properties.
			SPHierarchyDataSourceControl ds = new SPHierarchyDataSourceControl();
			ds.IncludeDiscussionFolders = _includeDiscussionFolders;
			ds.ShowDocLibChildren = true;
			ds.ShowFolderChildren = _showFolderChildren;
			ds.ShowListChildren = true;
			ds.ShowWebChildren = _showWebChildren;

			// An empty TopSiteUrl roots the tree at the current context web.
			if (string.IsNullOrEmpty(_topSiteUrl))
			{
				ds.RootContextObject = "Web";
			}
			else
			{
				// OpenWeb resolves the URL inside the current site collection; only the web's ID
				// is kept, and the using block disposes the SPWeb.
				using (SPWeb web = SPContext.Current.Site.OpenWeb(_topSiteUrl))
				{
					if (web == null)
					{
						ds.RootContextObject = "Web";
					}
					else
					{
						ds.RootWebId = web.ID.ToString();
					}
				}
			}

			// An empty view path selects from the configured root.
			HierarchicalDataSourceView view = ds.GetHierarchicalViewPublic("");
			_dataItems = view.Select();
		}

		private void RenderNode(IHierarchyData node, int level)
		{
			// A null node adds nothing.
			if (node == null)
			{
				return;
			}

			if (IsNodeExpandable(node, level))
			{
				RenderNodeHasChildren(node, level);
			}
			else
			{
				RenderNodeHasNoChildren(node);
			}
		}

		private bool IsNodeExpandable(IHierarchyData node, int level)
		{
			// For example, with MaxLevels 2 a level-1 node with children expands, while its
			// level-2 children render as leaves even if they have children of their own.
			if (!node.HasChildren)
			{
				return false;
			}

			if (level >= _maxLevels && _maxLevels != 0)
			{
				return false;
			}

			return true;
		}

		private void RenderNodeHasNoChildren(IHierarchyData node)
		{
			// A leaf is a list item with the static node.gif icon followed by its link.
			this.Controls.Add(new LiteralControl(ListItemOpenHtml));

			HtmlImage image = new HtmlImage();
			image.Src = string.Format(ImagePathFormatString, _imageUrl, "node.gif");
			this.Controls.Add(image);

			this.Controls.Add(new LiteralControl(" "));

			RenderNodeItem(node);

			this.Controls.Add(new LiteralControl(ListItemCloseHtml));
		}

		private void RenderNodeHasChildren(IHierarchyData node, int level)
		{
			// Incremented before recursion, so a parent always gets a lower number than its
			// descendants.
			_parentCount++;
			string hyperLinkClientID = _parentCount.ToString();

			this.Controls.Add(new LiteralControl(ListItemOpenHtml));

			HyperLink link = new HyperLink();
			// Only the server ID is set here, whereas the nested list id is built straight from
			// ClientID.
			link.ID = hyperLinkClientID + ToggleImageIDSuffix;
			// The link does not navigate; the onClick script does the toggling.
			link.NavigateUrl = "javascript:void(null);";
			link.Attributes["onClick"] = 
				string.Format(OnClickJavaScriptFormatString, this.ClientID, hyperLinkClientID);

			// The starting icon matches _displayOnLoad, which CreateChildControls derives from the
			// same flag.
			if (_expandMap)
			{
				link.ImageUrl = 
					string.Format(ImagePathFormatString, _imageUrl, "node-open.gif");
			}
			else
			{
				link.ImageUrl = 
					string.Format(ImagePathFormatString, _imageUrl, "node-closed.gif");
			}

			this.Controls.Add(link);

			this.Controls.Add(new LiteralControl(" "));

			RenderNodeItem(node);

			// Emitted after the title link, so the nested list sits inside the same list item as
			// its toggle.
			this.Controls.Add(
				new LiteralControl(
					string.Format(ListOpenHtmlFormatString, 
						this.ClientID, hyperLinkClientID, _displayOnLoad)));

			IHierarchicalEnumerable children = node.GetChildren();
			if (children != null)
			{
				foreach (object child in children)
				{
					// Children are resolved through the top-level enumerable's GetHierarchyData,
					// not through the children collection.
					IHierarchyData childNode =
						_dataItems.GetHierarchyData(child);
					RenderNode(childNode, level + 1);
				}
			}

			// The nested list closes before its list item, keeping the tags balanced.
			this.Controls.Add(new LiteralControl(ListCloseHtml));
			this.Controls.Add(new LiteralControl(ListItemCloseHtml));
		}

		private void RenderNodeItem(IHierarchyData node)
		{
			string title = GetPropertyDescriptorValue(node, "Name");
			string url = GetPropertyDescriptorValue(node, "ServerRelativeUrl");

			// A node missing either Name or ServerRelativeUrl gets no link, so its list item holds
			// only the icon.
			if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(url))
			{
				HyperLink link = new HyperLink();
				link.CssClass = _nodeCssClass;
				link.NavigateUrl = url;
				// The title is HTML-encoded here before going into the link text.
				link.Text = SPEncode.HtmlEncode(title);

				this.Controls.Add(link);
			}
		}

		private string GetPropertyDescriptorValue(
			IHierarchyData node, string propertyName)
		{
			// Looks properties up through TypeDescriptor, so any node type exposing these names
			// works; the first case-insensitive match is converted to a string, and null is
			// returned if none matches.
			PropertyDescriptorCollection properties =
				TypeDescriptor.GetProperties(node);

			if (properties.Count >= 1)
			{
				foreach (PropertyDescriptor prop in properties)
				{
					if (string.Compare(
						prop.Name, propertyName, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						return Convert.ToString(prop.GetValue(node));
					}
				}
			}

			return null;
		}

		#endregion
	}
}
