/*
 * Wires the application layer: an SQLite DbContext on the Default connection string, the three app
 * services as transient, and the data-source upload limits. At startup it creates the database
 * schema when the database is missing.
 */
using Ixtetor.AIManagement.McpServers;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp.Modularity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Ixtetor.AIManagement;

[DependsOn(typeof(AIManagementApplicationContractsModule))]
public class AIManagementApplicationModule : VcpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddDbContext<AIManagementDbContext>((services, options) =>
            options.UseSqlite(services.GetRequiredService<IConfiguration>().GetConnectionString("Default")));
        context.Services.AddTransient<IWorkspaceAppService, WorkspaceAppService>();
        context.Services.AddTransient<IMcpServerAppService, McpServerAppService>();
        context.Services.AddTransient<IWorkspaceDataSourceAppService, WorkspaceDataSourceAppService>();

        Configure<WorkspaceDataSourceOptions>(options =>
        {
            options.AllowedFileExtensions.AddRange([".txt", ".md", ".csv", ".json"]);
            // One mebibyte, 1,048,576 bytes; CreateAsync rejects anything larger and reports the
            // limit as 1024.
            options.MaxFileSize = 1024 * 1024;
        });
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        // AddDbContext registers the context as scoped, so it is resolved in its own scope, and
        // the scope disposes it when this method ends.
        using var scope = context.ServiceProvider.CreateScope();
        // EnsureCreated builds the tables only when the database does not exist yet; it never
        // changes the schema of an existing database.
        scope.ServiceProvider.GetRequiredService<AIManagementDbContext>().Database.EnsureCreated();
    }
}
