/*
 * Backs the MCP server list page, and the model holds no state or handlers.
 */
using Ixtetor.AIManagement.Localization;
using Microsoft.Extensions.Localization;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

public class IndexModel : AIManagementPageModel
{
    public IndexModel()
    {
    }
}
