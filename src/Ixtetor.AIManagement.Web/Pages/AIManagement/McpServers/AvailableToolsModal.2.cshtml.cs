using Microsoft.AspNetCore.Mvc;
using System;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

public class AvailableToolsModalModel : AIManagementPageModel
{
    /// <summary>
    /// SupportsGet binds the server id from the query so the modal's view can use it on GET.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public void OnGet()
    {
    }
}
