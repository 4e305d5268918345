/*
 * Backs a modal for creating an MCP server. GET only renders the form; POST validates the bound
 * McpServer input, passes it to the app service's CreateAsync and returns 204 with no body.
 */
using System.Threading.Tasks;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Localization;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

public partial class CreateModalModel : AIManagementPageModel
{
    /// <summary>
    /// SupportsGet binds this from the query on GET as well as on POST.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public string? CallName { get; set; }

    public IStringLocalizer<AIManagementResource> L { get; }

    public CreateModalModel(IStringLocalizer<AIManagementResource> l, IMcpServerAppService appService)
    {
        L = l;
        _mcpServerAppService = appService;
    }

    public async Task OnGetAsync()
    {
    }

    public async Task<NoContentResult> OnPostAsync()
    {
        ValidateModel();

        await _mcpServerAppService.CreateAsync(McpServer);

        return NoContent();
    }
}
