<%@ Application Language="C#" %>
<script runat="server">
// Starts the engine. ?role=X (kept in a cookie) acts as a user in role X; sign-in is not rebuilt.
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
