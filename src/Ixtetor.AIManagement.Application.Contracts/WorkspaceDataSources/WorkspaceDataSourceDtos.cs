using Ixtetor.Vcp.Application.Dtos;
using Ixtetor.Vcp.Content;

namespace Ixtetor.AIManagement.WorkspaceDataSources;

public enum WorkspaceDataSourceStatus
{
    Pending,
    Indexed,
    /// <summary>The file held no text to index.</summary>
    Failed
}

public class WorkspaceDataSourceDto : EntityDto<Guid>
{
    public Guid WorkspaceId { get; set; }
    public string FileName { get; set; }
    public string ContentType { get; set; }
    public long FileSize { get; set; }
    public string? Description { get; set; }
    public WorkspaceDataSourceStatus Status { get; set; }
    public int ChunkCount { get; set; }
}

public class WorkspaceDataSourceCreateInput
{
    public IRemoteStreamContent File { get; set; }
    public string? Description { get; set; }
}

public class WorkspaceDataSourceGetListInput : PagedResultRequestDto
{
    public Guid WorkspaceId { get; set; }

    /// <summary>Part of a file name or description.</summary>
    public string? Filter { get; set; }
}

/// <summary>What an upload is held to.</summary>
public class WorkspaceDataSourceOptions
{
    /// <summary>The file extensions that can be indexed, with their dot: plain text formats.</summary>
    public List<string> AllowedFileExtensions { get; } = new();

    /// <summary>The largest file, in bytes.</summary>
    public long MaxFileSize { get; set; }
}
