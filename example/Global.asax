<%@ Application Language="C#" %>
<script runat="server">
// The host's part: runs the initialization engine at start. Sign-in is not rebuilt: ?role=WebEditors
// (kept in a cookie) acts as a user in that role, ?role=visitor as one without edit access.
void Application_Start()
{
    new EPiServer.Framework.Initialization.InitializationEngine().Initialize();
}

void Application_AuthenticateRequest()
{
    var role = Request.QueryString["role"];
    if (role != null) Response.Cookies.Add(new HttpCookie("role", role));
    else if (Request.Cookies["role"] != null) role = Request.Cookies["role"].Value;
    if (!string.IsNullOrEmpty(role)) Context.User = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(role), new[] { role });
}
</script>
