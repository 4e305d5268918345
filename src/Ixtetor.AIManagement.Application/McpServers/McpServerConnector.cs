/*
 * Turns a saved McpServer into a live MCP client session. StdIo launches Command as a child
 * process; every other type talks HTTP to Endpoint in SSE or streamable mode. The JSON settings
 * are parsed on each call, so malformed text throws here rather than when the record is saved. The
 * caller owns the returned client and must dispose it.
 */
using System.Text.Json;
using Ixtetor.Vcp;
using ModelContextProtocol.Client;

namespace Ixtetor.AIManagement.McpServers;

/// <summary>Opens an MCP client session with a saved server over its transport.</summary>
public static class McpServerConnector
{
    public static Task<McpClient> ConnectAsync(McpServer server)
    {
        IClientTransport transport = server.TransportType == McpServerTransportType.StdIo
            ? new StdioClientTransport(new StdioClientTransportOptions
            {
                Name = server.Name,
                Command = server.Command!,
                Arguments = Parse<List<string>>(server.Arguments),
                WorkingDirectory = server.WorkingDirectory.IsNullOrEmpty() ? null : server.WorkingDirectory,
                EnvironmentVariables = Parse<Dictionary<string, string?>>(server.EnvironmentVariables)
            })
            : new HttpClientTransport(new HttpClientTransportOptions
            {
                Name = server.Name,
                Endpoint = new Uri(server.Endpoint!),
                TransportMode = server.TransportType == McpServerTransportType.Sse ? HttpTransportMode.Sse : HttpTransportMode.StreamableHttp,
                AdditionalHeaders = GetHeaders(server)
            });
        return McpClient.CreateAsync(transport);
    }

    private static Dictionary<string, string> GetHeaders(McpServer server)
    {
        var headers = Parse<Dictionary<string, string>>(server.Headers) ?? new();
        if (server.AuthType == McpServerAuthType.ApiKey)
        {
            // Overwrites any Authorization entry taken from Headers; with a null ApiKey the value
            // is just "Bearer ".
            headers["Authorization"] = "Bearer " + server.ApiKey;
        }
        else if (server.AuthType == McpServerAuthType.CustomHeader)
        {
            // A null CustomAuthHeaderName throws here, because a dictionary key cannot be null.
            headers[server.CustomAuthHeaderName!] = server.CustomAuthHeaderValue ?? "";
        }
        return headers;
    }

    /// <summary>
    /// Blank or whitespace-only text gives default, which is null for these types. Other text that
    /// is not valid JSON throws JsonException, and the JSON literal null also gives null.
    /// </summary>
    private static T? Parse<T>(string? json) => string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json);
}
