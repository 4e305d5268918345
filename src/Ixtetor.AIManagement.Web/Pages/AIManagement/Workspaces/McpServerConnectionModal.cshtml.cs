using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.AIManagement.McpServers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.Workspaces;

/// <summary>
/// Shares its server filtering with SelectMcpServerModalModel but also loads the workspace itself.
/// </summary>
public class McpServerConnectionModalModel : AIManagementPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid WorkspaceId { get; set; }

    /// <summary>
    /// null! marks that OnGetAsync always assigns this before the view renders.
    /// </summary>
    public WorkspaceDetailDto Workspace { get; set; } = null!;
    
    /// <summary>
    /// All active MCP servers that are NOT already connected to this workspace.
    /// Populated in OnGetAsync.
    /// </summary>
    public List<McpServerDto> AvailableMcpServers { get; set; } = new();

    protected IWorkspaceAppService WorkspaceAppService { get; }
    protected IMcpServerAppService McpServerAppService { get; }

    public McpServerConnectionModalModel(
        IWorkspaceAppService workspaceAppService,
        IMcpServerAppService mcpServerAppService)
    {
        WorkspaceAppService = workspaceAppService;
        McpServerAppService = mcpServerAppService;
    }

    public virtual async Task OnGetAsync()
    {
        // Loaded before the server lists; a workspace lookup failure ends the request before any
        // server query runs.
        Workspace = await WorkspaceAppService.GetAsync(WorkspaceId).ConfigureAwait(false);

        // Load ALL active MCP servers (max page size protects against runaway queries if the library ever grows very large)
        var allServers = await McpServerAppService.GetListAsync(new McpServerGetListInput
        {
            MaxResultCount = 1000,
            IsActive = true
        }).ConfigureAwait(false);

        // Load servers already connected to this workspace
        var connectedServerConnections = await WorkspaceAppService
            .GetMcpServerConnectionsAsync(WorkspaceId)
            .ConfigureAwait(false);

        // A hash set gives constant-time lookups when filtering; duplicate connections to one
        // server collapse to a single id.
        var connectedIds = connectedServerConnections
            .Select(c => c.McpServerId)
            .ToHashSet();

        // Exclude already-connected servers on the server side
        AvailableMcpServers = allServers.Items
            .Where(s => !connectedIds.Contains(s.Id))
            .ToList();
    }
}
