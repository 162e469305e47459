<%@ Page Language="C#" %>
<%@ Register TagPrefix="RaldeNo" Namespace="RaldeNo.SharePoint.WebControls" Assembly="RaldeNo.SharePoint" %>
<%@ Register TagPrefix="RaldeNoWebParts" Namespace="RaldeNo.SharePoint.WebControls.WebParts" Assembly="RaldeNo.SharePoint" %>
<%@ Register TagPrefix="WebPartPages" Namespace="Microsoft.SharePoint.WebPartPages" Assembly="Microsoft.SharePoint" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.ComponentModel" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="System.Web.UI.WebControls.WebParts" %>
<script runat="server">
    // Stands in for SharePoint's tool pane: the query's values are applied to both parts after
    // they initialize, as SharePoint applies personalization, each through its property's
    // TypeConverter.
    protected override void OnInitComplete(EventArgs e) {
        base.OnInitComplete(e);
        foreach (WebPart part in new WebPart[] { SiteContent, SiteContentWebParts }) {
            foreach (PropertyDescriptor setting in Settings(part)) {
                string value = Request.QueryString[setting.Name];
                if (value != null)
                    setting.SetValue(part, setting.Converter.ConvertFromInvariantString(value));
            }
        }
    }

    // The settings that the editor shows: the part's [WebBrowsable] properties.
    IEnumerable<PropertyDescriptor> Settings(WebPart part) {
        return TypeDescriptor.GetProperties(part).Cast<PropertyDescriptor>()
            .Where(setting => setting.Attributes.Contains(WebBrowsableAttribute.Yes));
    }

    // The setting's display name, else the property's name.
    string DisplayName(PropertyDescriptor setting) {
        string name = ((WebDisplayNameAttribute)setting.Attributes[typeof(WebDisplayNameAttribute)]).DisplayName;
        return string.IsNullOrEmpty(name) ? setting.Name : name;
    }

    string Description(PropertyDescriptor setting) {
        return ((WebDescriptionAttribute)setting.Attributes[typeof(WebDescriptionAttribute)]).Description;
    }
</script>
<!DOCTYPE html>
<html>
<head>
    <title>Site content web parts</title>
</head>
<body>
    <form method="get" action="Default.aspx">
<% foreach (IGrouping<string, PropertyDescriptor> category in Settings(SiteContent).GroupBy(setting => setting.Category)) { %>
        <fieldset>
            <legend><%= Server.HtmlEncode(category.Key) %></legend>
<% foreach (PropertyDescriptor setting in category) { %>
            <p>
                <label for="<%= setting.Name %>"><%= Server.HtmlEncode(DisplayName(setting)) %></label>
                <input id="<%= setting.Name %>" name="<%= setting.Name %>" value="<%= Server.HtmlEncode(Convert.ToString(setting.GetValue(SiteContent))) %>" />
                <span><%= Server.HtmlEncode(Description(setting)) %></span>
            </p>
<% } %>
        </fieldset>
<% } %>
        <input type="submit" value="Apply" />
    </form>
    <form runat="server">
        <WebPartPages:WebPartZone ID="Zone" runat="server">
            <RaldeNo:SiteContentWebPart ID="SiteContent" runat="server" />
            <RaldeNoWebParts:SiteContentWebPart ID="SiteContentWebParts" runat="server" />
        </WebPartPages:WebPartZone>
    </form>
</body>
</html>
