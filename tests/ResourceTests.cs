/*
 * Checks the editor texts that the project's resources hold, through Utility and the four
 * attribute types. Each lookup of an unknown key shows what comes back: Utility returns null, and
 * each attribute shows the key itself.
 */
using System.Resources;
using RaldeNo.SharePoint.ComponentModel;
using RaldeNo.SharePoint.WebControls;
using Xunit;

namespace RaldeNo.SharePoint.Tests {
    /// <summary>
    /// Localized editor texts and Utility's public calls.
    /// </summary>
    public class ResourceTests {

        [Fact]
        public void UtilityReadsTheProjectResourcesAndFallsBackFromANullManager() {
            Assert.Equal("Configuration properties", Utility.GetResourceString("SPCategory_Configuration"));
            // A null resource manager still finds the project's text.
            Assert.Equal("Max Levels", Utility.GetResourceString(null, "SiteContentWebPartDisplayName_MaxLevels"));
            // An unknown key gives null, not the key.
            Assert.Null(Utility.GetResourceString("NoSuchKey"));
        }

        [Fact]
        public void AttributesShowLocalizedTextOrTheKey() {
            Assert.Equal("Configuration properties", new SPCategoryAttribute("SPCategory_Configuration").Category);
            Assert.Equal("Top site URL", new SPWebDisplayNameAttribute("SiteContentWebPartDisplayName_TopSiteUrl").DisplayName);
            Assert.Equal("The cascading style sheet (CSS) class used to control nodes.",
                new SPWebDescriptionAttribute("SiteContentWebPartDescription_NodeCssClass").Description);
            Assert.Equal("If true, all child folders of all sites will be expanded in treeview.",
                new SPDescriptionAttribute("SiteContentWebPartDescription_ExpandMap").Description);

            // Each attribute shows the key itself when no text is found.
            Assert.Equal("NoSuchKey", new SPCategoryAttribute("NoSuchKey").Category);
            Assert.Equal("NoSuchKey", new SPWebDisplayNameAttribute("NoSuchKey").DisplayName);
            Assert.Equal("NoSuchKey", new SPWebDescriptionAttribute("NoSuchKey").Description);
            Assert.Equal("NoSuchKey", new SPDescriptionAttribute("NoSuchKey").Description);

            // "Appearance" comes back unchanged.
            Assert.Equal("Appearance", new SPCategoryAttribute("Appearance").Category);
        }
    }
}
