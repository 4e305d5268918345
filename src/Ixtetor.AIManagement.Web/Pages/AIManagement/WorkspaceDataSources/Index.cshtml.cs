/*
 * Loads a workspace by the id given in the request and exposes its name for the data sources page.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Ixtetor.AIManagement.Workspaces;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.WorkspaceDataSources;

public class IndexModel : AIManagementPageModel
{
    /// <summary>
    /// SupportsGet lets the id bind on a GET request, which is the only handler here.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid WorkspaceId { get; set; }

    protected IWorkspaceAppService WorkspaceAppService { get; }

    /// <summary>
    /// Stays empty until OnGetAsync fills it.
    /// </summary>
    public string WorkspaceName { get; set; } = string.Empty;

    public IndexModel(
        IWorkspaceAppService workspaceAppService)
    {
        WorkspaceAppService = workspaceAppService;
    }

    public virtual async Task OnGetAsync()
    {
        var workspace = await WorkspaceAppService.GetAsync(WorkspaceId).ConfigureAwait(false);
        WorkspaceName = workspace.Name;
    }
}
