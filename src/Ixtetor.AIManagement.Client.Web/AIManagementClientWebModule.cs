/*
 * Adds the files embedded in this module's assembly to the file sets of the virtual file system.
 */
using Ixtetor.Vcp.Modularity;
using Ixtetor.Vcp.VirtualFileSystem;

namespace Ixtetor.AIManagement.Client;

/// <summary>Serves the chat box's script at /client/chat-box.js.</summary>
public class AIManagementClientWebModule : VcpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<VcpVirtualFileSystemOptions>(options => options.FileSets.AddEmbedded<AIManagementClientWebModule>());
    }
}
