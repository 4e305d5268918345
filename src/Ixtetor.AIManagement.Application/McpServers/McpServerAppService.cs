/*
 * Application service for MCP servers. It reads, pages and saves records through the DbContext,
 * and it probes a server by opening a live client session to list its tools. Get, update and the
 * tool listing all use FindAsync, which turns an unknown id into EntityNotFoundException.
 */
using Ixtetor.Vcp;
using Ixtetor.Vcp.Application.Dtos;
using Microsoft.EntityFrameworkCore;

namespace Ixtetor.AIManagement.McpServers;

public class McpServerAppService(AIManagementDbContext db) : IMcpServerAppService
{
    public async Task<McpServerDetailDto> GetAsync(Guid id) => (await FindAsync(id)).ToDto();

    public async Task<PagedResultDto<McpServerDto>> GetListAsync(McpServerGetListInput input)
    {
        // A null IsActive filter matches every row; the same unpaged query gives the total count.
        var query = db.McpServers.Where(s => input.IsActive == null || s.IsActive == input.IsActive);
        // Sorting by Name before Skip and Take keeps the pages in a fixed order.
        var items = await query.OrderBy(s => s.Name).Skip(input.SkipCount).Take(input.MaxResultCount).ProjectToDto().ToListAsync();
        return new(await query.CountAsync(), items);
    }

    public async Task<McpServerDetailDto> CreateAsync(McpServerCreateInput input)
    {
        var server = new McpServer();
        // Input has no Id, so the key stays Guid.Empty until EF Core generates one when the entity
        // is added.
        input.MapTo(server);
        db.McpServers.Add(server);
        await db.SaveChangesAsync();
        return server.ToDto();
    }

    public async Task<McpServerDetailDto> UpdateAsync(Guid id, McpServerUpdateInput input)
    {
        var server = await FindAsync(id);
        input.MapTo(server);
        await db.SaveChangesAsync();
        return server.ToDto();
    }

    public async Task<McpServerToolsDto> GetToolsAsync(Guid id)
    {
        var server = await FindAsync(id);
        try
        {
            // await using disposes the client and closes the session, even when listing the tools
            // throws.
            await using var client = await McpServerConnector.ConnectAsync(server);
            var tools = await client.ListToolsAsync();
            return new McpServerToolsDto
            {
                ServerName = client.ServerInfo.Name,
                Tools = tools.Select(t => new McpServerToolDto { Name = t.Name, Description = t.Description }).ToList()
            };
        }
        catch (Exception e)
        {
            // Any failure inside the try becomes one user-facing message, with the inner
            // exception's message appended. An unknown id is not wrapped, because FindAsync runs
            // before the try.
            throw new UserFriendlyException($"{e.Message} {e.InnerException?.Message}");
        }
    }

    private async Task<McpServer> FindAsync(Guid id) =>
        await db.McpServers.FindAsync(id) ?? throw new EntityNotFoundException(typeof(McpServer), id);
}
