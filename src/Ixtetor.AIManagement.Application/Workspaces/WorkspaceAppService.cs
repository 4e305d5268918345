/*
 * Workspace management and chat. Create and update go through SaveAsync, which enforces unique
 * names, and links to MCP servers are stored as WorkspaceMcpServer rows. ChatAsync builds system
 * instructions from the workspace prompt and the data-source chunks that best match the message,
 * then replays the history. It connects every linked, active MCP server to offer its tools, and
 * sends everything to the workspace's OpenAI-compatible endpoint with automatic tool calls. Every
 * client it opened is disposed afterwards, whether the chat succeeded or failed.
 */
using System.ClientModel;
using System.Text.RegularExpressions;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp;
using Ixtetor.Vcp.Application.Dtos;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.AI;
using Microsoft.Extensions.Localization;
using ModelContextProtocol.Client;
using OpenAI;

namespace Ixtetor.AIManagement.Workspaces;

public class WorkspaceAppService(AIManagementDbContext db, IStringLocalizer<AIManagementResource> l) : IWorkspaceAppService
{
    /// <summary>The most data-source chunks sent with a message.</summary>
    private const int MaxChunkCount = 3;

    public async Task<WorkspaceDetailDto> GetAsync(Guid id) => (await FindAsync(id)).ToDto();

    public async Task<WorkspaceDetailDto> GetByNameAsync(string? name) =>
        (await db.Workspaces.FirstOrDefaultAsync(w => w.Name == name) ?? throw new EntityNotFoundException(typeof(Workspace), name)).ToDto();

    public async Task<PagedResultDto<WorkspaceDto>> GetListAsync()
    {
        // Loads every workspace without paging; the total is simply the length of the list.
        var workspaces = await db.Workspaces.OrderBy(w => w.Name).ToListAsync();
        // The cast is needed because ToDto returns WorkspaceDetailDto, and a list of that type
        // does not convert to a list of the base type.
        return new(workspaces.Count, workspaces.Select(w => (WorkspaceDto)w.ToDto()).ToList());
    }

    /// <summary>
    /// A new Workspace is detached, which tells SaveAsync to add it.
    /// </summary>
    public Task<WorkspaceDetailDto> CreateAsync(WorkspaceCreateInput input) => SaveAsync(new Workspace(), input);

    public async Task<WorkspaceDetailDto> UpdateAsync(Guid id, WorkspaceUpdateInput input) => await SaveAsync(await FindAsync(id), input);

    public Task<List<WorkspaceMcpServerConnectionDto>> GetMcpServerConnectionsAsync(Guid id) =>
        db.WorkspaceMcpServers.Where(c => c.WorkspaceId == id).Select(c => new WorkspaceMcpServerConnectionDto { McpServerId = c.McpServerId }).ToListAsync();

    public async Task ConnectMcpServerAsync(Guid id, Guid mcpServerId)
    {
        // Called only so that an unknown workspace throws EntityNotFoundException.
        await FindAsync(id);
        _ = await db.McpServers.FindAsync(mcpServerId) ?? throw new EntityNotFoundException(typeof(McpServer), mcpServerId);
        // Linking the same pair twice does nothing, instead of failing on the composite key.
        if (await db.WorkspaceMcpServers.FindAsync(id, mcpServerId) == null)
        {
            db.WorkspaceMcpServers.Add(new WorkspaceMcpServer { WorkspaceId = id, McpServerId = mcpServerId });
            await db.SaveChangesAsync();
        }
    }

    public async Task<string> ChatAsync(Guid id, WorkspaceChatInput input)
    {
        var workspace = await FindAsync(id);
        // The excerpts come from the new message only. A blank prompt or an empty excerpt block is
        // dropped, so zero, one or two system messages lead.
        var instructions = new[] { workspace.SystemPrompt, await GetExcerptsAsync(id, input.Message) }.Where(s => !s.IsNullOrEmpty()).ToList();
        // The order is system messages, then the history oldest first, then the new message. Each
        // history role is passed through exactly as sent.
        var messages = instructions.Select(s => new ChatMessage(ChatRole.System, s))
            .Concat(input.History.Select(m => new ChatMessage(new ChatRole(m.Role), m.Content)))
            .Append(new ChatMessage(ChatRole.User, input.Message))
            .ToList();

        // Only servers that are linked to this workspace and active are joined in; inactive links
        // are skipped without notice.
        var servers = await db.WorkspaceMcpServers.Where(c => c.WorkspaceId == id)
            .Join(db.McpServers.Where(s => s.IsActive), c => c.McpServerId, s => s.Id, (_, s) => s).ToListAsync();
        var clients = new List<McpClient>();
        try
        {
            var tools = new List<AITool>();
            foreach (var server in servers)
            {
                // The client is added before its tools are listed, so the finally block disposes
                // it even when ListToolsAsync throws.
                clients.Add(await McpServerConnector.ConnectAsync(server));
                // The MCP client's tools are AITool instances, so the chat client can offer and
                // invoke them directly.
                tools.AddRange(await clients[^1].ListToolsAsync());
            }
            // A missing key is replaced by "none", so the credential always receives non-empty
            // text.
            using var chatClient = new OpenAI.Chat.ChatClient(workspace.ModelName, new ApiKeyCredential(workspace.ApiKey.IsNullOrEmpty() ? "none" : workspace.ApiKey!),
                    new OpenAIClientOptions { Endpoint = new Uri(workspace.Endpoint) })
                .AsIChatClient().AsBuilder().UseFunctionInvocation().Build();
            return (await chatClient.GetResponseAsync(messages, new ChatOptions { Tools = tools })).Text;
        }
        catch (Exception e) when (e is not UserFriendlyException)
        {
            throw new UserFriendlyException(l["ChatFailed", e.Message]);
        }
        finally
        {
            // Runs after success or failure and closes every MCP session opened so far.
            foreach (var client in clients) await client.DisposeAsync();
        }
    }

    /// <summary>The chunks of the workspace's data sources that share the most words with the message.</summary>
    private async Task<string?> GetExcerptsAsync(Guid id, string message)
    {
        var words = Words(message);
        // Every chunk in the workspace is loaded and scored in memory for each message.
        var chunks = await db.WorkspaceDataSourceChunks.Where(c => c.WorkspaceDataSource.WorkspaceId == id).Select(c => c.Text).ToListAsync();
        // The score is the number of distinct chunk words that also appear in the message. Chunks
        // that score zero are dropped and the top three are kept; ties keep the order in which the
        // rows were loaded.
        var fitting = chunks.Select(text => (text, score: Words(text).Count(words.Contains)))
            .Where(c => c.score > 0).OrderByDescending(c => c.score).Take(MaxChunkCount).Select(c => c.text).ToList();
        // The ChatExcerpts text heads the block, and the chunks are separated by a --- line. The
        // result is null when nothing matched, and ChatAsync then leaves the block out.
        return fitting.Count == 0 ? null : l["ChatExcerpts"] + "\n\n" + string.Join("\n\n---\n\n", fitting);
    }

    private static HashSet<string> Words(string text) =>
        Regex.Split(text.ToLowerInvariant(), @"\W+").Where(w => w.Length > 2).ToHashSet();

    private async Task<WorkspaceDetailDto> SaveAsync(Workspace workspace, WorkspaceCreateInput input)
    {
        // The workspace itself is excluded, so it can be saved under its own name. A new workspace
        // still has Guid.Empty as its Id and excludes no stored row.
        if (await db.Workspaces.AnyAsync(w => w.Name == input.Name && w.Id != workspace.Id))
        {
            throw new UserFriendlyException(l["WorkspaceNameAlreadyExists", input.Name]);
        }
        input.MapTo(workspace);
        // A workspace loaded by FindAsync is already tracked and only needs saving; the one from
        // CreateAsync is detached and must be added first.
        if (db.Entry(workspace).State == EntityState.Detached)
        {
            db.Workspaces.Add(workspace);
        }
        await db.SaveChangesAsync();
        return workspace.ToDto();
    }

    private async Task<Workspace> FindAsync(Guid id) =>
        await db.Workspaces.FindAsync(id) ?? throw new EntityNotFoundException(typeof(Workspace), id);
}
