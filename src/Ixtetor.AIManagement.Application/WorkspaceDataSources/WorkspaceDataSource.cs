namespace Ixtetor.AIManagement.WorkspaceDataSources;

/// <summary>An uploaded file of a workspace, kept in the database with the chunks of its text.</summary>
public class WorkspaceDataSource
{
    public Guid Id { get; set; }
    public Guid WorkspaceId { get; set; }
    public string FileName { get; set; }
    public string ContentType { get; set; }
    public long FileSize { get; set; }
    public string? Description { get; set; }
    public byte[] Content { get; set; }
    public WorkspaceDataSourceStatus Status { get; set; }
    public List<WorkspaceDataSourceChunk> Chunks { get; set; } = new();
}

public class WorkspaceDataSourceChunk
{
    public Guid Id { get; set; }
    public Guid WorkspaceDataSourceId { get; set; }
    public WorkspaceDataSource WorkspaceDataSource { get; set; }
    public int Index { get; set; }
    public string Text { get; set; }
}
