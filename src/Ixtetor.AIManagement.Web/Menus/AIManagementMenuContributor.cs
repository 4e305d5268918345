/*
 * Adds an AI management group under the administration entry of the main menu, with child entries
 * for workspaces and MCP servers, each gated by a permission string. ConfigureMenuAsync checks the
 * menu name and hands off to a builder that does its work synchronously and returns a completed
 * task.
 */
using Ixtetor.AIManagement.Localization;
using Ixtetor.Vcp.Authorization.Permissions;
using Ixtetor.Vcp.UI.Navigation;
using System.Threading.Tasks;

namespace Ixtetor.AIManagement.Web.Menus;

public class AIManagementMenuContributor : IMenuContributor
{
    public async Task ConfigureMenuAsync(MenuConfigurationContext context)
    {
        // Every other menu passes through untouched, so only the one named "Main" gets these
        // items.
        if (context.Menu.Name == "Main")
        {
            await ConfigureMainMenuAsync(context);
        }
    }

    private Task ConfigureMainMenuAsync(MenuConfigurationContext context)
    {
        var l = context.GetLocalizer<AIManagementResource>();
        // The parent's url is "#", so it serves as a container for the entries below. It requires
        // the same permission as the Workspaces entry.
        var aiManagementMenu = new ApplicationMenuItem(
            AIManagementMenus.GroupName,
            l["Menu:AIManagement"],
            url: "#",
            icon: "fa fa-robot",
            order: 1000
        ).RequirePermissions("AIManagement.Workspaces");

        context.Menu.GetAdministration().AddItem(aiManagementMenu);

        aiManagementMenu.AddItem(
            new ApplicationMenuItem(
                AIManagementMenus.Workspaces,
                l["Menu:Workspaces"],
                url: "~/AIManagement/Workspaces",
                icon: "fa fa-toolbox",
                order: 1000
            ).RequirePermissions("AIManagement.Workspaces")
        );

        aiManagementMenu.AddItem(
            new ApplicationMenuItem(
                AIManagementMenus.McpServers,
                l["Menu:McpServers"],
                url: "~/AIManagement/McpServers",
                icon: "fa fa-server",
                order: 1000
            ).RequirePermissions("AIManagement.McpServers")
        );

        return Task.CompletedTask;
    }
}
