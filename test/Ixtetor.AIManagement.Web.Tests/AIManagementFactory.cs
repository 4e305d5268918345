using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Ixtetor.AIManagement.Web.Tests;

/// <summary>The host on a new SQLite file; Without gives a client of a user missing those permissions.</summary>
public class AIManagementFactory : WebApplicationFactory<Program>
{
    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.UseSetting("ConnectionStrings:Default", $"Data Source={Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db")}");

    public HttpClient Without(params string[] permissions) => WithWebHostBuilder(builder =>
    {
        foreach (var permission in permissions) builder.UseSetting($"StandInUser:Permissions:{permission}", "false");
    }).CreateClient();
}
