<%@ Page Language="C#" Inherits="EPiServer.PageBase" %>
<%@ Import Namespace="EPiServer.PlugIn" %>
<%@ Import Namespace="EPiServer.Optimizely.Helpers" %>
<html><head runat="server"><title>Admin</title></head><body><ul>
<% foreach (System.Reflection.Assembly a in System.Web.Compilation.BuildManager.GetReferencedAssemblies())
   foreach (var t in a.IsDynamic ? Type.EmptyTypes : a.GetExportedTypes()) {
     var p = (GuiPlugInAttribute)Attribute.GetCustomAttribute(t, typeof(GuiPlugInAttribute));
     if (p != null && p.Area == PlugInArea.AdminMenu) { %>
<li><a href="<%= EPiServer.Shell.Paths.ToResource(t, p.UrlFromModuleFolder) %>"><%= (p.LanguagePath + "/displayname").Translate() %></a></li>
<% } } %>
</ul></body></html>
