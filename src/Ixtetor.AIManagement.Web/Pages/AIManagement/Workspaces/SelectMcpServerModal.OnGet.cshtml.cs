using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.AspNetCore.Mvc;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.Workspaces;

/// <summary>
/// Page model for the "Select MCP Server" popup modal.
/// </summary>
public partial class SelectMcpServerModalModel
{
    [BindProperty(SupportsGet = true)]
    public Guid WorkspaceId { get; set; }

    /// <summary>
    /// Exposed as protected virtual-friendly properties so subclasses overriding OnGetAsync can
    /// reuse the services.
    /// </summary>
    protected IWorkspaceAppService WorkspaceAppService { get; }
    protected IMcpServerAppService McpServerAppService { get; }

    public SelectMcpServerModalModel(
        IWorkspaceAppService workspaceAppService,
        IMcpServerAppService mcpServerAppService)
    {
        WorkspaceAppService = workspaceAppService;
        McpServerAppService = mcpServerAppService;
    }

    /// <summary>
    /// Unlike McpServerConnectionModalModel, this never loads the workspace, so the workspace is
    /// not looked up before the server lists load.
    /// </summary>
    public virtual async Task OnGetAsync()
    {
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

        // Example: 5 active servers with 2 of them connected leaves 3 in AvailableMcpServers; an
        // active server beyond the first 1000 returned is never offered.
        var connectedIds = connectedServerConnections
            .Select(c => c.McpServerId)
            .ToHashSet();

        // Exclude already-connected servers on the server side
        AvailableMcpServers = allServers.Items
            .Where(s => !connectedIds.Contains(s.Id))
            .ToList();
    }
}
