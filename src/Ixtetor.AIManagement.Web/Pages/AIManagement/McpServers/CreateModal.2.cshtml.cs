using Ixtetor.AIManagement.McpServers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Threading.Tasks;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

/// <summary>
/// Derives from PageModel directly, unlike the sibling pages that use AIManagementPageModel.
/// </summary>
public class CreateModalModel(IMcpServerAppService appService) : PageModel
{
    private readonly IMcpServerAppService _mcpServerAppService = appService;

    [BindProperty]
    public McpServerCreateInput McpServer { get; set; } = new McpServerCreateInput();

    /// <summary>
    /// Returns no explicit result, so after creating the server the page itself is rendered again.
    /// </summary>
    public async Task OnPostAsync()
    {
        await _mcpServerAppService.CreateAsync(McpServer);
    }
}
