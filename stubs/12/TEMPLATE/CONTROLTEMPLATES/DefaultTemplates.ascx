<%-- A stand-in for SharePoint's own DefaultTemplates.ascx, the shared control templates of its 12 hive, in its plainest working form. --%>
<%@ Control Language="C#" AutoEventWireup="false" %>
<%@ Assembly Name="Microsoft.SharePoint" %>
<%@ Register TagPrefix="SharePoint" Assembly="Microsoft.SharePoint" Namespace="Microsoft.SharePoint.WebControls" %>
<SharePoint:RenderingTemplate ID="ViewSelector" runat="server">
	<Template>
		<SharePoint:ViewSelectorMenu ID="ViewSelectorMenu" runat="server" />
	</Template>
</SharePoint:RenderingTemplate>
<SharePoint:RenderingTemplate ID="ToolBar" runat="server">
	<Template>
		<table class="ms-toolbar"><tr><td><%# DataBinder.Eval(Container, "Title") %></td></tr></table>
	</Template>
</SharePoint:RenderingTemplate>
