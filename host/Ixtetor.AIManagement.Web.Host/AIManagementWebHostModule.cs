/*
 * Host module that pulls in the web and application modules. At startup it serves the browser
 * libraries from the repository's node_modules under /libs and sends requests for the site root to
 * the workspaces page.
 */
using Ixtetor.AIManagement;
using Ixtetor.AIManagement.Web;
using Ixtetor.Vcp.Modularity;
using Microsoft.Extensions.FileProviders;

namespace Ixtetor.AIManagement.Web.Host;

[DependsOn(
    typeof(AIManagementWebModule),
    typeof(AIManagementApplicationModule)
    )]
public class AIManagementWebHostModule : VcpModule
{
    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        var app = context.App;
        // The layout's browser libraries, installed by npm at the repository's root.
        var libraries = Path.GetFullPath(Path.Combine(app.Environment.ContentRootPath, "../../node_modules"));
        // Skipped when the folder is absent, for example before npm has installed anything, so the
        // host still starts without those files.
        if (Directory.Exists(libraries))
        {
            app.UseStaticFiles(new StaticFileOptions { RequestPath = "/libs", FileProvider = new PhysicalFileProvider(libraries) });
        }
        app.MapGet("/", () => Results.Redirect("/AIManagement/Workspaces"));
    }
}
