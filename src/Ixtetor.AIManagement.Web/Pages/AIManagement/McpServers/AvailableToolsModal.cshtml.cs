/*
 * Binds a Guid identifier from the request onto the partial page model.
 */
using System;
using Microsoft.AspNetCore.Mvc;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers
{
    public partial class AvailableToolsModalModel
    {
        /// <summary>
        /// SupportsGet lets GET requests fill Id; otherwise only non-GET requests bind it.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public Guid Id { get; set; }
    }
}
