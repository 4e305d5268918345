/*
 * Data shapes for MCP server records: a list summary, a detail view with transport and auth
 * settings, create and update input, a paged filter, and the tool listing returned by probing a
 * live server. McpServerConnector reads only the fields that belong to the stored TransportType.
 * Values for the other transport are still mapped and saved, but they are never used. AuthType
 * matters only for the two HTTP transports, because headers are built only there.
 */
using System.ComponentModel.DataAnnotations;
using Ixtetor.Vcp.Application.Dtos;

namespace Ixtetor.AIManagement.McpServers;

public enum McpServerTransportType
{
    StdIo,
    Sse,
    StreamableHttp
}

public enum McpServerAuthType
{
    None,
    ApiKey,
    CustomHeader
}

public class McpServerDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public string? DisplayName { get; set; }
    public string? Description { get; set; }
    public McpServerTransportType TransportType { get; set; }
    public bool IsActive { get; set; }
}

public class McpServerDetailDto : McpServerDto
{
    public string? Command { get; set; }
    public string? Arguments { get; set; }
    public string? WorkingDirectory { get; set; }
    public string? EnvironmentVariables { get; set; }
    public string? Endpoint { get; set; }
    public string? Headers { get; set; }
    public McpServerAuthType AuthType { get; set; }
    public string? ApiKey { get; set; }
    public string? CustomAuthHeaderName { get; set; }
    public string? CustomAuthHeaderValue { get; set; }
}

/// <summary>
/// Stdio takes Command, Arguments (a JSON array), WorkingDirectory and EnvironmentVariables (a JSON
/// object); SSE and streamable HTTP take Endpoint and Headers (a JSON object). ApiKey auth sends
/// "Authorization: Bearer {ApiKey}", CustomHeader the named header.
/// </summary>
public class McpServerCreateInput
{
    [Required]
    public string Name { get; set; }
    public string? DisplayName { get; set; }
    public string? Description { get; set; }
    public McpServerTransportType TransportType { get; set; }
    /// <summary>
    /// New servers are active unless the caller says otherwise, and WorkspaceAppService.ChatAsync
    /// connects only active servers.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public string? Command { get; set; }
    public string? Arguments { get; set; }
    public string? WorkingDirectory { get; set; }
    public string? EnvironmentVariables { get; set; }
    public string? Endpoint { get; set; }
    public string? Headers { get; set; }
    public McpServerAuthType AuthType { get; set; }
    public string? ApiKey { get; set; }
    public string? CustomAuthHeaderName { get; set; }
    public string? CustomAuthHeaderValue { get; set; }
}

/// <summary>
/// Has the same fields as create. UpdateAsync maps all of them over the stored record, so a field
/// left out of the request is overwritten with null or its default.
/// </summary>
public class McpServerUpdateInput : McpServerCreateInput;

public class McpServerGetListInput : PagedResultRequestDto
{
    /// <summary>
    /// Null lists every server; true or false keeps only servers with that IsActive value.
    /// </summary>
    public bool? IsActive { get; set; }
}

public class McpServerToolDto
{
    public string Name { get; set; }
    public string? Description { get; set; }
}

public class McpServerToolsDto
{
    /// <summary>
    /// Filled from the name the server reports when connecting, not from the saved Name.
    /// </summary>
    public string ServerName { get; set; }
    public List<McpServerToolDto> Tools { get; set; } = new();
}
