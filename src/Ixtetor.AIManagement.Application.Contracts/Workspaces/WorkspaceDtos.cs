/*
 * Data shapes for workspaces, their links to MCP servers, and chat requests. Create and update
 * input is checked by data annotations. The detail DTO adds nothing to the list DTO. The chat
 * request carries the earlier turns, because nothing is stored between calls.
 */
using System.ComponentModel.DataAnnotations;
using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.Workspaces;

public class WorkspaceDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public string? Description { get; set; }
    public string Endpoint { get; set; }
    public string ModelName { get; set; }
    public string? ApiKey { get; set; }
    public string? SystemPrompt { get; set; }
}

public class WorkspaceDetailDto : WorkspaceDto;

public class WorkspaceCreateInput
{
    [Required]
    public string Name { get; set; }

    public string? Description { get; set; }

    /// <summary>The base address of an OpenAI-compatible chat API, such as https://api.openai.com/v1.</summary>
    [Required]
    public string Endpoint { get; set; }

    [Required]
    public string ModelName { get; set; }

    /// <summary>
    /// Optional; when it is empty, ChatAsync sends the text "none" as the key.
    /// </summary>
    public string? ApiKey { get; set; }

    public string? SystemPrompt { get; set; }
}

public class WorkspaceUpdateInput : WorkspaceCreateInput;

/// <summary>
/// Carries only the server id, because the link row is keyed by the workspace and server id pair.
/// </summary>
public class WorkspaceMcpServerConnectionDto
{
    public Guid McpServerId { get; set; }
}

public class WorkspaceChatMessageDto
{
    /// <summary>user or assistant.</summary>
    public string Role { get; set; }
    public string Content { get; set; }
}

public class WorkspaceChatInput
{
    [Required]
    public string Message { get; set; }

    /// <summary>The conversation so far, oldest first.</summary>
    public List<WorkspaceChatMessageDto> History { get; set; } = new();
}
