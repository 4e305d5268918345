namespace Ixtetor.AIManagement.Workspaces;

public class Workspace
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string? Description { get; set; }
    public string Endpoint { get; set; }
    public string ModelName { get; set; }
    public string? ApiKey { get; set; }
    public string? SystemPrompt { get; set; }
}

/// <summary>An MCP server connected to a workspace: its tools are offered to the workspace's model.</summary>
public class WorkspaceMcpServer
{
    public Guid WorkspaceId { get; set; }
    public Guid McpServerId { get; set; }
}
