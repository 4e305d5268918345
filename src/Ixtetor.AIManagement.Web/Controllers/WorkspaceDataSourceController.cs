/*
 * HTTP API for a workspace's data sources: a filtered, paged listing and a re-index of every file.
 */
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.Vcp.Application.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Ixtetor.AIManagement.Web.Controllers;

[ApiController]
[Route("api/ai-management/workspace-data-sources")]
public class WorkspaceDataSourceController(IWorkspaceDataSourceAppService workspaceDataSourceAppService) : ControllerBase
{
    [HttpGet]
    [Authorize("AIManagement.Workspaces")]
    public Task<PagedResultDto<WorkspaceDataSourceDto>> GetListAsync([FromQuery] WorkspaceDataSourceGetListInput input) =>
        workspaceDataSourceAppService.GetListAsync(input);

    /// <summary>
    /// workspaceId is not part of the route, so it is bound from the query string, as
    /// ?workspaceId=.
    /// </summary>
    [HttpPost("re-index")]
    [Authorize("AIManagement.WorkspaceDataSources.ReIndex")]
    public Task ReIndexAllAsync(Guid workspaceId) => workspaceDataSourceAppService.ReIndexAllAsync(workspaceId);
}
