using System;
using Microsoft.AspNetCore.Mvc;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.RazorPages;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers
{
    public class AvailableToolsModalModel : VcpPageModel
    {
        [BindProperty(SupportsGet = true)]
        public Guid Id { get; set; }
    }
}
