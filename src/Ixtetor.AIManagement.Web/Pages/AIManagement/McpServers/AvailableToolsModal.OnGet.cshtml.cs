/*
 * GET handler of the available-tools modal; it does nothing beyond rendering the page.
 */
using Microsoft.AspNetCore.Mvc;
using System;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

public partial class AvailableToolsModalModel : AIManagementPageModel
{
    public void OnGet()
    {
    }
}
