/*
 * Checks whether the current user has path access to a path inside this add-on's resource folder.
 */
using EPiServer.Security;

namespace EPiServer.Optimizely.Helpers
{
    public class AccessRightsHelper
    {
        public static bool HasModulePathAccess(string modulePath)
        {
            // The given path is joined onto the module's resource root before the check.
            return PrincipalInfo.Current.HasPathAccess(UriSupport.Combine(ModuleHelper.MyModulePath, modulePath));
        }
    }
}
