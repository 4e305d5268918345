using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Localization;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.McpServers.Dtos;
using Ixtetor.AIManagement;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

public class EditModalModel : AIManagementPageModel
{
    /// <summary>
    /// Bound on GET too; the hidden field posts it back.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }
    
    /// <summary>
    /// Bound only on POST; assign before rendering, since the markup dereferences it.
    /// </summary>
    [BindProperty]
    public McpServerDto McpServer { get; set; } = null!;
}
