/*
 * The GET handler loads a workspace by id and maps it into an update input for the form. The POST
 * handler sends the bound input with the same id and returns 204.
 */
using System;
using System.Threading.Tasks;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.AspNetCore.Mvc;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.Workspaces;

public class EditModalModel : AIManagementPageModel
{
    private readonly IWorkspaceAppService _appService;

    public EditModalModel(IWorkspaceAppService appService)
    {
        _appService = appService;
    }

    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public WorkspaceDetailDto Workspace { get; set; }

    [BindProperty]
    public WorkspaceUpdateInput WorkspaceConfiguration { get; set; }

    public async Task OnGetAsync()
    {
        Workspace = await _appService.GetAsync(Id).ConfigureAwait(false);
        // Uses the mapper chosen by AIManagementPageModel's ObjectMapperContext to fill the form
        // from the loaded detail.
        WorkspaceConfiguration = ObjectMapper.Map<WorkspaceDetailDto, WorkspaceUpdateInput>(Workspace);
    }

    public async Task<IActionResult> OnPostAsync()
    {
        // Id binds on both GET and POST (SupportsGet), so the update targets the same workspace
        // that was loaded.
        await _appService
            .UpdateAsync(
                Id,
                WorkspaceConfiguration
            ).ConfigureAwait(false);

        // Returns 204 with no body rather than rendering the page.
        return NoContent();
    }
}
