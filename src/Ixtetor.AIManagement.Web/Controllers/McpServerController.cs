/*
 * HTTP API for MCP servers under api/ai-management/mcp-servers, open only to callers that pass the
 * AIManagement.McpServers policy. It offers a paged listing filtered by IsActive from the query
 * string, and a live listing of a server's tools.
 */
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.Application.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Ixtetor.AIManagement.Web.Controllers;

[ApiController]
[Route("api/ai-management/mcp-servers")]
[Authorize("AIManagement.McpServers")]
public class McpServerController(IMcpServerAppService mcpServerAppService) : ControllerBase
{
    [HttpGet]
    public Task<PagedResultDto<McpServerDto>> GetListAsync([FromQuery] McpServerGetListInput input) => mcpServerAppService.GetListAsync(input);

    [HttpGet("{id}/tools")]
    public Task<McpServerToolsDto> GetToolsAsync(Guid id) => mcpServerAppService.GetToolsAsync(id);
}
