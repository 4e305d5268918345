/*
 * Sets up the web layer of the AI management module. Pre-configuration adds this assembly's
 * localization for data annotations and registers the assembly as an MVC application part. Service
 * configuration then sets input binding, the menu, embedded files, the object mapper, page
 * authorization, an extra route and toolbar buttons. Each page is tied to a named policy by its
 * path, and each toolbar button uses the same create policy as the modal it opens. Application
 * initialization does nothing.
 */
using Ixtetor.AIManagement.Client;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Ixtetor.AIManagement.Web.Menus;
using Ixtetor.Vcp;
using Ixtetor.Vcp.Localization;
using Ixtetor.Vcp.Modularity;
using Ixtetor.Vcp.UI.Navigation;
using Ixtetor.Vcp.VirtualFileSystem;
using Ixtetor.Vcp.AspNetCore.Mvc;
using Ixtetor.Vcp.AspNetCore.Mvc.Localization;
using Ixtetor.Vcp.AspNetCore.Mvc.UI;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Bundling;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Theme.Shared;
using Ixtetor.Vcp.AspNetCore.Mvc.UI.Theme.Shared.PageToolbars;
using Ixtetor.Vcp.Mapperly;

namespace Ixtetor.AIManagement.Web;

/// <summary>
/// The listed modules supply the contracts, client, shared theme and Mapperly support that this
/// module's configuration uses.
/// </summary>
[DependsOn(
    typeof(AIManagementApplicationContractsModule),
    typeof(AIManagementClientWebModule),
    typeof(VcpAspNetCoreMvcUiThemeSharedModule),
    typeof(VcpMapperlyModule)
    )]
public class AIManagementWebModule : VcpModule
{
    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.PreConfigure<VcpMvcDataAnnotationsLocalizationOptions>(options =>
        {
            // Data annotation messages on models in this assembly are localized from
            // AIManagementResource.
            options.AddAssemblyResource(
                typeof(AIManagementResource),
                typeof(AIManagementWebModule).Assembly
            );
        });

        PreConfigure<IMvcBuilder>(mvcBuilder =>
        {
            // The IfNotExists form keeps this assembly from being added twice as an application
            // part, so its pages are discovered once.
            mvcBuilder.AddApplicationPartIfNotExists(typeof(AIManagementWebModule).Assembly);
        });
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<VcpAspNetCoreMvcOptions>(options =>
        {
            // Adding the type here leaves parameters of WorkspaceDataSourceCreateInput out of the
            // form-body binding convention for conventional controllers.
            options.ConventionalControllers.FormBodyBindingIgnoredTypes.Add(typeof(WorkspaceDataSourceCreateInput));
        });

        Configure<VcpNavigationOptions>(options =>
        {
            options.MenuContributors.Add(new AIManagementMenuContributor());
        });

        Configure<VcpVirtualFileSystemOptions>(options =>
        {
            // Embeds this assembly's files in the virtual file system so its pages and assets are
            // served from the assembly.
            options.FileSets.AddEmbedded<AIManagementWebModule>();
        });

        // Registers the mapper under this module type, which AIManagementPageModel selects through
        // ObjectMapperContext.
        context.Services.AddMapperlyObjectMapper<AIManagementWebModule>();
        
        Configure<RazorPagesOptions>(options =>
        {
            // The data sources Index page below uses this same "AIManagement.Workspaces" policy,
            // so reading either list needs the same permission.
            options.Conventions.AuthorizePage("/AIManagement/Workspaces/Index", "AIManagement.Workspaces");
            options.Conventions.AuthorizePage("/AIManagement/Workspaces/CreateModal", "AIManagement.Workspaces.Create");
            options.Conventions.AuthorizePage("/AIManagement/Workspaces/EditModal", "AIManagement.Workspaces.Update");
            options.Conventions.AuthorizePage("/AIManagement/Workspaces/Playground", "AIManagement.Workspaces.Playground");
            // The Chat page uses the Playground policy, so the extra route added below needs the
            // same permission as the Playground page.
            options.Conventions.AuthorizePage("/AIManagement/Chat/Index", "AIManagement.Workspaces.Playground");
            options.Conventions.AuthorizePage("/AIManagement/Workspaces/SelectMcpServerModal", "AIManagement.Workspaces.Update");
            options.Conventions.AuthorizePage("/AIManagement/WorkspaceDataSources/Index", "AIManagement.Workspaces");
            // Uploading needs its own create policy, while listing data sources needs only the
            // workspace policy.
            options.Conventions.AuthorizePage("/AIManagement/WorkspaceDataSources/UploadModal", "AIManagement.WorkspaceDataSources.Create");
            options.Conventions.AuthorizePage("/AIManagement/McpServers/AvailableToolsModal", "AIManagement.McpServers");
            // The Playground link /AIManagement/Workspaces/{name} is the Chat page under a second address.
            options.Conventions.AddPageRoute("/AIManagement/Chat/Index", "AIManagement/Workspaces/{WorkspaceName}");

            // The MCP server list, create modal and edit modal each have their own policy, in the
            // same way as the workspace pages.
            options.Conventions.AuthorizePage(
                 "/AIManagement/McpServers/Index",
                 "AIManagement.McpServers"
             );
            options.Conventions.AuthorizePage(
                "/AIManagement/McpServers/CreateModal",
                "AIManagement.McpServers.Create"
            );
            options.Conventions.AuthorizePage(
                "/AIManagement/McpServers/EditModal",
                "AIManagement.McpServers.Update"
            );
        });

        Configure<VcpPageToolbarOptions>(options =>
        {
            // The button's policy matches the one on CreateModal, so users who cannot open the
            // modal do not get the button.
            options.Configure<Pages.AIManagement.Workspaces.IndexModel>(toolbar =>
            {
                toolbar.AddButton(
                    LocalizableString.Create<AIManagementResource>("NewWorkspace"),
                    icon: "plus",
                    name: "CreateWorkspace",
                    id: "create-workspace-button",
                    requiredPolicyName: "AIManagement.Workspaces.Create"
                );
            });
            // Uses the same pattern as the workspace button, with the MCP server create policy
            // that also guards its CreateModal.
            options.Configure<Pages.AIManagement.McpServers.IndexModel>(toolbar =>
            {
                toolbar.AddButton(
                    LocalizableString.Create<AIManagementResource>("NewMcpServer"),
                    icon: "plus",
                    name: "CreateMcpServer",
                    id: "create-mcp-server-button",
                    requiredPolicyName: "AIManagement.McpServers.Create"
                );
            });
        });
    }

    /// <summary>
    /// Left empty; nothing is set up when the application starts.
    /// </summary>
    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
    }
}
