using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Modal;
using Ixtetor.AIManagement.McpServers;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.Workspaces;

public class SelectMcpServerModalModel : AIManagementPageModel, IModal
{
    public Guid WorkspaceId { get; set; }
    
    /// <summary>
    /// Starts empty, so the view's Count checks work and show the create link when nothing is
    /// loaded.
    /// </summary>
    public List<McpServerDto> AvailableMcpServers { get; set; } = new();

    public async Task<IActionResult> OnGetAsync()
    {
        // Lists at most 100 servers, built-in ones first and then by name, so any beyond the first
        // 100 never appear.
        var servers = await McpServerAppService.GetListAsync(new McpServerGetListInput
        {
            MaxResultCount = 100,
            Sorting = "IsBuiltIn DESC, Name ASC"
        });
        
        AvailableMcpServers = servers.Items.ToList();
        
        return Page();
    }
}
