/*
 * EF Core context for workspaces, MCP servers, the many-to-many links between them, and uploaded
 * data sources with their text chunks.
 */
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Microsoft.EntityFrameworkCore;

namespace Ixtetor.AIManagement;

public class AIManagementDbContext(DbContextOptions<AIManagementDbContext> options) : DbContext(options)
{
    public DbSet<Workspace> Workspaces => Set<Workspace>();
    public DbSet<WorkspaceMcpServer> WorkspaceMcpServers => Set<WorkspaceMcpServer>();
    public DbSet<McpServer> McpServers => Set<McpServer>();
    public DbSet<WorkspaceDataSource> WorkspaceDataSources => Set<WorkspaceDataSource>();
    public DbSet<WorkspaceDataSourceChunk> WorkspaceDataSourceChunks => Set<WorkspaceDataSourceChunk>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Workspace names are also unique in the database, backing the check in
        // WorkspaceAppService.SaveAsync, so GetByNameAsync finds at most one row.
        modelBuilder.Entity<Workspace>().HasIndex(w => w.Name).IsUnique();
        // The key is the pair of ids, so a workspace can link to a server only once; FindAsync on
        // this set takes the workspace id first, then the server id.
        modelBuilder.Entity<WorkspaceMcpServer>().HasKey(c => new { c.WorkspaceId, c.McpServerId });
    }
}
