using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.Workspaces;

public interface IWorkspaceAppService
{
    Task<WorkspaceDetailDto> GetAsync(Guid id);

    /// <summary>Throws EntityNotFoundException when no workspace has that name.</summary>
    Task<WorkspaceDetailDto> GetByNameAsync(string? name);

    Task<PagedResultDto<WorkspaceDto>> GetListAsync();

    Task<WorkspaceDetailDto> CreateAsync(WorkspaceCreateInput input);

    Task<WorkspaceDetailDto> UpdateAsync(Guid id, WorkspaceUpdateInput input);

    Task<List<WorkspaceMcpServerConnectionDto>> GetMcpServerConnectionsAsync(Guid id);

    Task ConnectMcpServerAsync(Guid id, Guid mcpServerId);

    /// <summary>
    /// Sends the message with its history, the system prompt, the data-source chunks that fit it and
    /// the tools of the connected MCP servers to the workspace's model, and returns the answer.
    /// </summary>
    Task<string> ChatAsync(Guid id, WorkspaceChatInput input);
}
