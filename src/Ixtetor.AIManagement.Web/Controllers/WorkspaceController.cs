/*
 * HTTP API for workspaces: listing, linking an MCP server and chatting, each guarded by its own
 * authorization policy.
 */
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Application.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Ixtetor.AIManagement.Web.Controllers;

[ApiController]
[Route("api/ai-management/workspaces")]
public class WorkspaceController(IWorkspaceAppService workspaceAppService) : ControllerBase
{
    [HttpGet]
    [Authorize("AIManagement.Workspaces")]
    public Task<PagedResultDto<WorkspaceDto>> GetListAsync() => workspaceAppService.GetListAsync();

    [HttpPost("{id}/mcp-servers/{mcpServerId}")]
    [Authorize("AIManagement.Workspaces.Update")]
    public Task ConnectMcpServerAsync(Guid id, Guid mcpServerId) => workspaceAppService.ConnectMcpServerAsync(id, mcpServerId);

    /// <summary>
    /// The reply comes back as a plain string. Nothing is stored between calls, so the client must
    /// send the whole history every time.
    /// </summary>
    [HttpPost("{id}/chat")]
    [Authorize("AIManagement.Workspaces.Playground")]
    public Task<string> ChatAsync(Guid id, WorkspaceChatInput input) => workspaceAppService.ChatAsync(id, input);
}
