/*
 * Part of the create-server modal's page model. The bound form input starts as a new
 * McpServerCreateInput, so the form opens with IsActive true.
 */
using Ixtetor.AIManagement.McpServers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Threading.Tasks;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

public partial class CreateModalModel
{
    private readonly IMcpServerAppService _mcpServerAppService;

    [BindProperty]
    public McpServerCreateInput McpServer { get; set; } = new McpServerCreateInput();
}
