/*
 * Holds the menu item names the menu contributor uses for the group and its two entries.
 */
namespace Ixtetor.AIManagement.Web.Menus;

public class AIManagementMenus
{
    public const string GroupName = "AIManagement";

    public const string Workspaces = "AIManagement.Workspaces";

    public const string McpServers = "AIManagement.McpServers";
}
