/*
 * Binds a WorkspaceCreateInput from the posted form and hands it to the workspace service to
 * create the workspace.
 */
using System.Threading.Tasks;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.Workspaces;

public class CreateModalModel : PageModel
{
    private readonly IWorkspaceAppService _appService;

    public CreateModalModel(IWorkspaceAppService appService)
    {
        _appService = appService;
        // Created in the constructor so the GET render has a non-null object to bind fields to.
        WorkspaceConfiguration = new WorkspaceCreateInput();
    }

    [BindProperty]
    public WorkspaceCreateInput WorkspaceConfiguration { get; set; }

    /// <summary>
    /// Returns no action result, so after the create call the page renders again.
    /// </summary>
    public async Task OnPostAsync()
    {
        await _appService.CreateAsync(WorkspaceConfiguration).ConfigureAwait(false);
    }
}
