using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.McpServers;

public interface IMcpServerAppService
{
    Task<McpServerDetailDto> GetAsync(Guid id);

    Task<PagedResultDto<McpServerDto>> GetListAsync(McpServerGetListInput input);

    Task<McpServerDetailDto> CreateAsync(McpServerCreateInput input);

    Task<McpServerDetailDto> UpdateAsync(Guid id, McpServerUpdateInput input);

    /// <summary>Connects to the server over its transport and lists its tools.</summary>
    Task<McpServerToolsDto> GetToolsAsync(Guid id);
}
