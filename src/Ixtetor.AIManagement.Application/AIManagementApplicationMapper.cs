/*
 * Mapperly generates these conversions between entities and DTOs. ToDto builds a detail DTO in
 * memory, ProjectToDto turns a query into a projection that the database runs, and MapTo copies
 * input onto an existing entity so EF Core keeps tracking it.
 */
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Riok.Mapperly.Abstractions;

namespace Ixtetor.AIManagement;

[Mapper]
public static partial class AIManagementApplicationMapper
{
    public static partial WorkspaceDetailDto ToDto(this Workspace workspace);

    public static partial void MapTo(this WorkspaceCreateInput input, [MappingTarget] Workspace workspace);

    public static partial McpServerDetailDto ToDto(this McpServer server);

    public static partial IQueryable<McpServerDto> ProjectToDto(this IQueryable<McpServer> servers);

    public static partial void MapTo(this McpServerCreateInput input, [MappingTarget] McpServer server);

    public static partial IQueryable<WorkspaceDataSourceDto> ProjectToDto(this IQueryable<WorkspaceDataSource> dataSources);

    /// <summary>
    /// ChunkCount is the size of the Chunks list in memory, so it is right only when the chunks
    /// were loaded or were just built by Index.
    /// </summary>
    [MapProperty("Chunks.Count", nameof(WorkspaceDataSourceDto.ChunkCount))]
    public static partial WorkspaceDataSourceDto ToDto(this WorkspaceDataSource dataSource);
}
