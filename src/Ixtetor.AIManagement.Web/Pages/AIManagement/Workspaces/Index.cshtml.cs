/*
 * Gives the workspace list page the application name, or an empty string when none is set.
 */
using Ixtetor.Vcp;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Ixtetor.AIManagement.Workspaces;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.Workspaces;

public class IndexModel : AIManagementPageModel
{
    public string ApplicationName { get; set; } = string.Empty;

    public IndexModel(IApplicationInfoAccessor applicationInfoAccessor)
    {
        // Keeps the empty-string default when the name is null or empty; the ! only silences the
        // nullable warning after this check.
        if (!applicationInfoAccessor.ApplicationName.IsNullOrEmpty())
        {
            ApplicationName = applicationInfoAccessor.ApplicationName!;
        }
    }
}
