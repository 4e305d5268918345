using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Ixtetor.AIManagement.Web.Tests;

/// <summary>The host on a fresh SQLite file, and the helpers the tests call it with.</summary>
public class AIManagementFactory : WebApplicationFactory<Program>
{
    public static readonly string Root = FindRoot(AppContext.BaseDirectory);

    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.UseSetting("ConnectionStrings:Default", $"Data Source={Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db")}");

    public HttpClient Without(params string[] permissions) => WithWebHostBuilder(builder =>
    {
        foreach (var permission in permissions) builder.UseSetting($"StandInUser:Permissions:{permission}", "false");
    }).CreateClient();

    /// <summary>Opens the page's form, then posts the fields to it with the form's antiforgery token.</summary>
    public static async Task<HttpResponseMessage> PostFormAsync(HttpClient client, string url, Dictionary<string, string> fields, HttpContent? file = null)
    {
        var form = await client.GetStringAsync(url);
        var content = new MultipartFormDataContent
        {
            { new StringContent(Regex.Match(form, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value), "__RequestVerificationToken" }
        };
        foreach (var (name, value) in fields) content.Add(new StringContent(value), name);
        if (file != null) content.Add(file, "DataSource.File", "notes.txt");
        return await client.PostAsync(url, content);
    }

    public static async Task<JsonElement> GetItemAsync(HttpClient client, string url, string name) =>
        (await client.GetFromJsonAsync<JsonElement>(url)).GetProperty("items").EnumerateArray().Single(i => i.GetProperty("name").GetString() == name);

    public static Dictionary<string, string> EverythingServer(string name) => new()
    {
        ["McpServer.Name"] = name,
        ["McpServer.TransportType"] = "0",
        ["McpServer.IsActive"] = "true",
        ["McpServer.Command"] = "node",
        ["McpServer.Arguments"] = JsonSerializer.Serialize(new[] { Path.Combine(Root, "node_modules/@modelcontextprotocol/server-everything/dist/index.js"), "stdio" })
    };

    public static Dictionary<string, string> Workspace(string name, string endpoint = "http://127.0.0.1:1/v1") => new()
    {
        ["WorkspaceConfiguration.Name"] = name,
        ["WorkspaceConfiguration.Endpoint"] = endpoint,
        ["WorkspaceConfiguration.ModelName"] = "stand-in",
        ["WorkspaceConfiguration.SystemPrompt"] = "Answer as a pirate."
    };

    public static async Task<string> CreateAsync(HttpClient client, string page, Dictionary<string, string> fields, string list, string name)
    {
        Assert.True((await PostFormAsync(client, page, fields)).IsSuccessStatusCode);
        return (await GetItemAsync(client, list, name)).GetProperty("id").GetString()!;
    }

    /// <summary>Starts the model stand-in on a free port and returns it with its address.</summary>
    public static (Process Process, string Endpoint) StartModel()
    {
        var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var process = Process.Start(new ProcessStartInfo("node", $"stubs/model-stand-in.js {port}") { WorkingDirectory = Root, RedirectStandardOutput = true })!;
        process.StandardOutput.ReadLine();
        return (process, $"http://127.0.0.1:{port}/v1");
    }

    private static string FindRoot(string directory) =>
        File.Exists(Path.Combine(directory, "AIManagement.slnx")) ? directory : FindRoot(Path.GetDirectoryName(directory)!);
}
