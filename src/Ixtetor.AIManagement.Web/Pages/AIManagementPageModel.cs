/*
 * Base page model that sets the localization resource and the object mapper context for the
 * module's pages.
 */
using Ixtetor.AIManagement.Localization;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.RazorPages;

namespace Ixtetor.AIManagement.Web.Pages;

/* Inherit your PageModel classes from this class. */
public abstract class AIManagementPageModel : VcpPageModel
{
    protected AIManagementPageModel()
    {
        LocalizationResourceType = typeof(AIManagementResource);
        // Points ObjectMapper at the mapper that AIManagementWebModule registers.
        ObjectMapperContext = typeof(AIManagementWebModule);
    }
}
