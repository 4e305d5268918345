/*
 * Backs the MCP server edit modal. On GET it loads the server by Id and maps it into the bindable
 * update input that the form edits. On POST it sends that input back for the same Id.
 */
using Ixtetor.AIManagement.McpServers;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

public class EditModalModel(IMcpServerAppService appService) : AIManagementPageModel
{
    private readonly IMcpServerAppService _mcpServerAppService = appService;

    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public McpServerDetailDto McpServerDetail { get; set; }

    [BindProperty]
    public McpServerUpdateInput McpServer { get; set; } = null!;

    public async Task OnGetAsync()
    {
        McpServerDetail = await _mcpServerAppService.GetAsync(Id);
        McpServer = ObjectMapper.Map<McpServerDetailDto, McpServerUpdateInput>(McpServerDetail);
    }

    public async Task<IActionResult> OnPostAsync()
    {
        await _mcpServerAppService.UpdateAsync(Id, McpServer);

        // No page is rendered, and success is reported as an empty 204 response.
        return NoContent();
    }
}
