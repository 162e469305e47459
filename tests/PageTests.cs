/*
 * Renders example/Default.aspx through PageHost, once per query string, and turns each web part's
 * tree markup into a plain-text outline that can be compared whole. Trees cuts the page into
 * tokens with one regex, tracks how deep the nested lists go, and writes one outline per top-level
 * list. BothTrees expects exactly two outlines and renames each part's ClientID prefix to "P_", so
 * the same expected text fits both parts. The settings-form and script-include tests check the
 * page and the WebResource.axd response directly.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace RaldeNo.SharePoint.Tests {
    /// <summary>
    /// Both web parts on example/Default.aspx, against the sample site of example/App_Data.
    /// </summary>
    public class PageTests {

        /// <summary>
        /// The folder has the form that GetClassResourcePath builds: "/wpresources/" followed by an
        /// assembly name.
        /// </summary>
        private const string Images = "/wpresources/RaldeNo.SharePoint/images/";

        /// <summary>
        /// The sample site's whole tree, expanded; "P" stands for the part's ClientID.
        /// </summary>
        private const string WholeSite =
            "+ Home / P_1 block\n" +
            "  + Projects /projects P_2 block\n" +
            "    + Archive /projects/archive P_3 block\n" +
            "      - Old Tasks /projects/archive/Lists/Old Tasks\n" +
            "    - Tasks /projects/Lists/Tasks\n" +
            "  - Research &amp; Development /rd\n" +
            "  + Shared Documents /Shared Documents P_4 block\n" +
            "    + Policies /Shared Documents/Policies P_5 block\n" +
            "      - 2026 /Shared Documents/Policies/2026\n" +
            "  - Announcements /Lists/Announcements\n" +
            "  - Team Discussion /Lists/Team Discussion\n";

        /// <summary>
        /// The alternatives, in order, are a top list (an optional class), a nested list (its id
        /// and display style), a list's end, a toggle link with its icon, a leaf icon, and a node
        /// link (an optional class, its href and its text).
        /// </summary>
        private static readonly Regex Token = new Regex(
            "<ul(?: class=\"(?<listClass>[^\"]*)\")?>" +
            "|<ul id=\"(?<list>[^\"]*)\" style=\"display: (?<display>\\w+);\"" +
            "|</ul>" +
            "|<a id=\"(?<toggle>[^\"]*)\" onClick=\"toggleLayer\\(&#39;(?<target>[^&]*)&#39;\\);return false\" " +
                "href=\"javascript:void\\(null\\);\"><img src=\"(?<toggleIcon>[^\"]*)\"" +
            "|<img src=\"(?<icon>[^\"]*)\" />" +
            "|<a (?:class=\"(?<nodeClass>[^\"]*)\" )?href=\"(?<href>[^\"]*)\">(?<name>[^<]*)</a>");

        /// <summary>
        /// Each part's tree as an outline: "+" an open toggle, "*" a closed one, "-" a leaf, then
        /// the link's text and href and, for a toggle, its nested list's id and display.
        /// </summary>
        private static List<string> Trees(string html) {
            // Each outline starts at a top-level list and is added when depth drops back to zero
            // at that list's end.
            List<string> trees = new List<string>();
            StringBuilder tree = null;
            string marker = null, line = null;
            int depth = 0;
            // Tokens are read only from the post form onwards, so no markup ahead of the form is
            // taken for tree markup.
            foreach (Match token in Token.Matches(html.Substring(html.IndexOf("<form method=\"post\"")))) {
                Group group;
                if ((group = token.Groups["toggle"]).Success) {
                    // A toggle's id must equal the id of the list it toggles plus "x", e.g. target
                    // P_1 gives id P_1x.
                    Assert.Equal(token.Groups["target"].Value + "x", group.Value);
                    marker = Icon(token.Groups["toggleIcon"].Value);
                }
                else if ((group = token.Groups["icon"]).Success) {
                    marker = Icon(group.Value);
                }
                else if ((group = token.Groups["href"]).Success) {
                    string nodeClass = token.Groups["nodeClass"].Success ? " ." + token.Groups["nodeClass"].Value : "";
                    // Indent is two spaces for each level below the top list: Home sits at depth 1
                    // with no indent, and Projects, inside P_1, sits at depth 2 with two spaces.
                    line = new string(' ', 2 * (depth - 1)) + marker + " " + token.Groups["name"].Value + " " + group.Value + nodeClass;
                    // A toggle's line is held back until its nested list opens, so that list's id
                    // and display can go on the same line.
                    if (marker == "-")
                        tree.Append(line + "\n");
                }
                else if ((group = token.Groups["list"]).Success) {
                    tree.Append(line + " " + group.Value + " " + token.Groups["display"].Value + "\n");
                    // Every node after this point is one level deeper until the matching end tag.
                    depth++;
                }
                else if (token.Value == "</ul>") {
                    if (--depth == 0)
                        trees.Add(tree.ToString());
                }
                else {
                    // A top list's class becomes the outline's first line, e.g. ".tree"; with no
                    // class, the outline starts empty.
                    tree = new StringBuilder(token.Groups["listClass"].Success ? "." + token.Groups["listClass"].Value + "\n" : "");
                    depth = 1;
                }
            }
            return trees;
        }

        /// <summary>
        /// Any other image source comes back unchanged, so an unexpected icon appears in the
        /// outline and makes the comparison fail.
        /// </summary>
        private static string Icon(string src) {
            switch (src) {
                case Images + "node-open.gif": return "+";
                case Images + "node-closed.gif": return "*";
                case Images + "node.gif": return "-";
                default: return src;
            }
        }

        /// <summary>
        /// Both parts' trees for the query, each with its ClientID put back as "P".
        /// </summary>
        private static string[] BothTrees(string query) {
            List<string> trees = Trees(PageHost.Instance.Get("Default.aspx", query));
            Assert.Equal(2, trees.Count);
            // Each outline is renamed by its own part's prefix, so the first part's names never go
            // through the second prefix.
            return new[] { trees[0].Replace("SiteContent_", "P_"), trees[1].Replace("SiteContentWebParts_", "P_") };
        }

        [Fact]
        public void SiteContentWebPartRendersTheCurrentWeb() {
            string html = PageHost.Instance.Get("Default.aspx", "");
            // The first outline belongs to the part whose ClientID starts with SiteContent_, and
            // the page's script holds the open-node icon HTML.
            Assert.Equal(WholeSite.Replace("P_", "SiteContent_"), Trees(html)[0]);
            Assert.Contains("g_strImgChannelOpenHTML = \"<img src='" + Images + "node-open.gif' style='border-width:0px;'>\";", html);
        }

        [Fact]
        public void OtherVersionSiteContentWebPartRendersTheCurrentWeb() {
            // The second outline belongs to the part whose ClientID starts with
            // SiteContentWebParts_.
            Assert.Equal(WholeSite.Replace("P_", "SiteContentWebParts_"), Trees(PageHost.Instance.Get("Default.aspx", ""))[1]);
        }

        [Fact]
        public void TopSiteUrlStartsTheTreeAtThatWebOrFallsBackToTheCurrentWeb() {
            string projects =
                "+ Projects /projects P_1 block\n" +
                "  + Archive /projects/archive P_2 block\n" +
                "    - Old Tasks /projects/archive/Lists/Old Tasks\n" +
                "  - Tasks /projects/Lists/Tasks\n";
            // "/Projects/" differs from the site file's "/projects" in case and in its trailing
            // slash, yet the tree still starts at that web and numbers its lists again from P_1.
            Assert.Equal(new[] { projects, projects }, BothTrees("TopSiteUrl=/Projects/"));
            // No web has the URL /nowhere, so each part shows the whole site from the current web.
            Assert.Equal(new[] { WholeSite, WholeSite }, BothTrees("TopSiteUrl=/nowhere"));
        }

        [Fact]
        public void ExpandMapAndMaxLevelsSetTheIconsDisplayAndDepth() {
            string closed =
                "* Home / P_1 none\n" +
                "  - Projects /projects\n" +
                "  - Research &amp; Development /rd\n" +
                "  - Shared Documents /Shared Documents\n" +
                "  - Announcements /Lists/Announcements\n" +
                "  - Team Discussion /Lists/Team Discussion\n";
            // With ExpandMap false, Home's icon is closed and its list is hidden. With MaxLevels
            // 2, Home's children are shown as leaves, even Projects, which has children.
            Assert.Equal(new[] { closed, closed }, BothTrees("ExpandMap=false&MaxLevels=2"));
        }

        [Fact]
        public void ShowAndIncludeSettingsChooseTheChildren() {
            string listsOnly =
                "+ Home / P_1 block\n" +
                "  - Shared Documents /Shared Documents\n" +
                "  - Announcements /Lists/Announcements\n" +
                "  - Team Discussion /Lists/Team Discussion\n";
            // Without sub-webs and folders, Home keeps only its lists, all as leaves.
            Assert.Equal(new[] { listsOnly, listsOnly }, BothTrees("ShowWebChildren=false&ShowFolderChildren=false"));

            string discussion =
                "  + Team Discussion /Lists/Team Discussion P_6 block\n" +
                "    - Welcome /Lists/Team Discussion/Welcome\n";
            string withDiscussion = WholeSite.Replace("  - Team Discussion /Lists/Team Discussion\n", discussion);
            Assert.Equal(new[] { withDiscussion, withDiscussion }, BothTrees("IncludeDiscussionFolders=true"));
        }

        [Fact]
        public void CssClassesGoOnTheTopListAndTheNodeLinks() {
            string styled = ".tree\n- Home / .node\n";
            // MaxLevels 1 leaves Home as a single leaf, with the node class after its href.
            Assert.Equal(new[] { styled, styled }, BothTrees("ListCssClass=tree&NodeCssClass=node&MaxLevels=1"));
            string quoted = ".tree &quot;wide&quot;\n- Home /\n";
            // The quotes in the list class come out HTML-encoded inside the class attribute.
            Assert.Equal(new[] { quoted, quoted }, BothTrees("ListCssClass=tree+%22wide%22&MaxLevels=1"));
        }

        [Fact]
        public void SettingsFormShowsLocalizedLabelsAndCurrentValues() {
            string html = PageHost.Instance.Get("Default.aspx", "MaxLevels=2");
            Assert.Contains("<legend>Configuration properties</legend>", html);
            Assert.Contains("<label for=\"MaxLevels\">Max Levels</label>", html);
            Assert.Contains("<input id=\"MaxLevels\" name=\"MaxLevels\" value=\"2\" />", html);
            Assert.Contains("<span>Gets or Sets the max number of levels this tree view should support.</span>", html);
            Assert.Contains("<label for=\"NodeCssClass\">NodeCssClass</label>", html);
            Assert.Contains("<span>The cascading style sheet (CSS) class used to control nodes.</span>", html);
        }

        [Fact]
        public void ScriptIncludeAnswersWithTheClientScript() {
            string html = PageHost.Instance.Get("Default.aspx", "");
            // The include's query is taken from the attribute, where "&" appears as "&amp;", so it
            // is decoded before the script is requested.
            Match include = Regex.Match(html, "<script src=\"/WebResource.axd\\?(?<query>[^\"]*)\" type=\"text/javascript\">");
            Assert.True(include.Success);
            string script = PageHost.Instance.Get("WebResource.axd", include.Groups["query"].Value.Replace("&amp;", "&"));
            Assert.Contains("function toggleLayer(id)", script);
        }
    }
}
