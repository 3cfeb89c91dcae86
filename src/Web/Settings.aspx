<%@ Page Language="C#" AutoEventWireup="false" Inherits="EPiServer.Optimizely.Web.Settings" %>
<html><body><form runat="server">
<asp:Panel ID="MessagePanel" runat="server" Visible="false" />
<asp:Label runat="server" AssociatedControlID="txtProjectId" Text='<%# Translate("/optimizely/admin/projectid") %>' />
<asp:TextBox ID="txtProjectId" runat="server" Text='<%# ProjectId %>' />
<asp:Button ID="Save" runat="server" OnClick="Save_Click" Text='<%# Translate("/optimizely/admin/save") %>' />
<asp:HyperLink runat="server" NavigateUrl='<%# ModuleHelpUrl %>' Text='<%# Translate("/optimizely/admin/help") %>' />
</form></body></html>
