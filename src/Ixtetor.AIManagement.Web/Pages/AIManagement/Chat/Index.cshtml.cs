/*
 * Backs the chat page. On GET it takes the workspace name from the request and loads that
 * workspace's details through the workspace application service.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Validation;
using Ixtetor.Vcp.Application.Dtos;
using System.Threading.Tasks;
using Ixtetor.Vcp;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.Chat;

public class IndexModel : AIManagementPageModel
{
    [BindProperty(SupportsGet = true)]
    public string? WorkspaceName { get; set; }

    public WorkspaceDetailDto Workspace { get; private set; }

    protected IWorkspaceAppService WorkspaceAppService { get; }

    public IndexModel(IWorkspaceAppService workspaceAppService)
    {
        WorkspaceAppService = workspaceAppService;
    }

    public async Task OnGetAsync() {
        // WorkspaceName is null when the request carries no value, and it is passed to
        // GetByNameAsync unchanged.
        Workspace = await WorkspaceAppService.GetByNameAsync(WorkspaceName);
    }
}
