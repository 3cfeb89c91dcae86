<%@ Page Language="C#" Inherits="EPiServer.PageBase" %>
<html><head runat="server"><title>Start</title></head><body><a href="episerver/Admin.aspx">Admin</a></body></html>
