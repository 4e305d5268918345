using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.WorkspaceDataSources;

public interface IWorkspaceDataSourceAppService
{
    /// <summary>Stores the file in the workspace and indexes its text into chunks.</summary>
    Task<WorkspaceDataSourceDto> CreateAsync(Guid workspaceId, WorkspaceDataSourceCreateInput input);

    Task<PagedResultDto<WorkspaceDataSourceDto>> GetListAsync(WorkspaceDataSourceGetListInput input);

    /// <summary>Indexes every data source of the workspace again.</summary>
    Task ReIndexAllAsync(Guid workspaceId);
}
