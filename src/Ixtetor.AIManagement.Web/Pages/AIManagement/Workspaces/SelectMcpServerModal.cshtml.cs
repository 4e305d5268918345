/*
 * Page model for a modal that keeps a list of MCP server records for the page to offer as choices.
 */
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

public partial class SelectMcpServerModalModel : AIManagementPageModel, IModal
{
    /// <summary>
    /// Starts as an empty list, so it can be enumerated without a null check before any servers are
    /// added.
    /// </summary>
    public List<McpServerDto> AvailableMcpServers { get; set; } = new();
}
