using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Ixtetor.AIManagement.Web.Tests;

public class AIManagementTests(AIManagementFactory factory) : IClassFixture<AIManagementFactory>
{
    private const string Api = "/api/ai-management/";
    /// <summary>
    /// Resolved against the test run's working directory, five folders up, this is the everything
    /// server script that every MCP server created by NewMcpServerAsync runs.
    /// </summary>
    private static readonly string Everything = Path.GetFullPath("../../../../../node_modules/@modelcontextprotocol/server-everything/dist/index.js");
    private readonly HttpClient _client = factory.CreateClient();

    [Fact]
    public async Task PagesMenuAndToolbarFollowThePermissions()
    {
        var page = await _client.GetStringAsync("/AIManagement/Workspaces");
        Assert.Contains("href=\"/AIManagement/McpServers\"", page);
        Assert.Contains("id=\"create-workspace-button\"", page);
        Assert.Contains("name=\"McpServer.Name\"", await _client.GetStringAsync("/AIManagement/McpServers/CreateModal"));

        // The assertions below expect this client to lack the named permissions. The Workspaces
        // page must still link to itself but must hide the MCP server link and the create button,
        // and both the modal and the API must answer 403.
        var client = factory.Without("AIManagement.McpServers", "AIManagement.McpServers.Create", "AIManagement.Workspaces.Create");
        page = await client.GetStringAsync("/AIManagement/Workspaces");
        Assert.Contains("href=\"/AIManagement/Workspaces\"", page);
        Assert.DoesNotContain("href=\"/AIManagement/McpServers\"", page);
        Assert.DoesNotContain("create-workspace-button", page);
        Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync("/AIManagement/McpServers/CreateModal")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync(Api + "mcp-servers")).StatusCode);
        // Without the Workspaces permission, the MCP servers page must contain no fa-robot markup.
        Assert.DoesNotContain("fa-robot", await factory.Without("AIManagement.Workspaces").GetStringAsync("/AIManagement/McpServers"));
    }

    [Fact]
    public async Task WorkspaceIsCreatedEditedAndUniqueByName()
    {
        var id = await NewWorkspaceAsync("Alpha");
        var fields = Workspace("Alpha");
        Assert.Contains("Answer as a pirate.", await _client.GetStringAsync($"/AIManagement/Workspaces/EditModal?id={id}"));
        // The edit post reuses the create fields with a changed description and adds the Id. A 204
        // answer and the description read back from the list show that the change was stored.
        fields["WorkspaceConfiguration.Description"] = "Changed";
        fields["Id"] = id;
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/AIManagement/Workspaces/EditModal?id=" + id, fields)).StatusCode);
        Assert.Equal("Changed", (await ItemAsync("workspaces", "Alpha")).GetProperty("description").GetString());

        // Alpha already exists from above, so posting the same name again must give 400 with the
        // uniqueness message in the body.
        var duplicate = await PostAsync("/AIManagement/Workspaces/CreateModal", Workspace("Alpha"));
        Assert.Equal(HttpStatusCode.BadRequest, duplicate.StatusCode);
        Assert.Contains("already a workspace named Alpha", await duplicate.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task McpServerIsCreatedAndEdited()
    {
        // TransportType and AuthType are posted as the numeric enum values 2 and 1. The edit form
        // is then expected to select option 2 and to carry the API key in a data-api-key
        // attribute.
        var fields = new Dictionary<string, string>
        {
            ["McpServer.Name"] = "remote", ["McpServer.TransportType"] = "2", ["McpServer.Endpoint"] = "http://127.0.0.1:1/mcp",
            ["McpServer.AuthType"] = "1", ["McpServer.ApiKey"] = "secret-key"
        };
        await PostAsync("/AIManagement/McpServers/CreateModal", fields);
        var id = (await ItemAsync("mcp-servers", "remote")).GetProperty("id").GetString();
        var form = await _client.GetStringAsync($"/AIManagement/McpServers/EditModal?id={id}");
        Assert.Contains("data-api-key=\"secret-key\"", form);
        Assert.Contains("<option value=\"2\" selected=\"selected\">", form);

        fields["McpServer.DisplayName"] = "Remote tools";
        fields["Id"] = id!;
        Assert.Equal(HttpStatusCode.NoContent, (await PostAsync("/AIManagement/McpServers/EditModal?id=" + id, fields)).StatusCode);
        Assert.Equal("Remote tools", (await ItemAsync("mcp-servers", "remote")).GetProperty("displayName").GetString());
    }

    [Fact]
    public async Task AvailableToolsComeFromTheServerOrTellWhyItFailed()
    {
        // The everything server must list a tool named echo. A server whose command cannot start
        // must make the tools endpoint answer 400 with a non-empty body.
        Assert.Contains("\"name\":\"echo\"", await _client.GetStringAsync($"{Api}mcp-servers/{await NewMcpServerAsync("everything")}/tools"));
        var failure = await _client.GetAsync($"{Api}mcp-servers/{await NewMcpServerAsync("missing", command: "no-such-command")}/tools");
        Assert.Equal(HttpStatusCode.BadRequest, failure.StatusCode);
        Assert.NotEmpty(await failure.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task ConnectedAndInactiveMcpServersAreNotOffered()
    {
        // first holds the server's id, so the checks on first look for that id in the modal. The
        // other servers are checked by their names as element text, such as >inactive<.
        var (workspaceId, first) = (await NewWorkspaceAsync("Connecting"), await NewMcpServerAsync("first"));
        await NewMcpServerAsync("second");
        await NewMcpServerAsync("inactive", isActive: false);
        var modal = "/AIManagement/Workspaces/SelectMcpServerModal?workspaceId=" + workspaceId;
        Assert.Contains(first, await _client.GetStringAsync(modal));
        Assert.DoesNotContain(">inactive<", await _client.GetStringAsync(modal));

        (await _client.PostAsync($"{Api}workspaces/{workspaceId}/mcp-servers/{first}", null)).EnsureSuccessStatusCode();
        // Once first is connected to the workspace, the modal must drop it but still offer second.
        var offered = await _client.GetStringAsync(modal);
        Assert.DoesNotContain(first, offered);
        Assert.Contains(">second<", offered);
    }

    [Fact]
    public async Task UploadedFilesAreIndexedHeldToTheOptionsAndReIndexed()
    {
        var workspaceId = await NewWorkspaceAsync("Files");
        // words.txt holds the numbers 0 to 199 joined by single spaces, which is 490 digits plus
        // 199 spaces, or 689 characters.
        Assert.Equal(HttpStatusCode.NoContent, (await UploadAsync(workspaceId, "words.txt", string.Join(' ', Enumerable.Range(0, 200)))).StatusCode);
        await UploadAsync(workspaceId, "blank.md", " ");
        Assert.Contains("cannot be indexed", await (await UploadAsync(workspaceId, "tool.exe", "x")).Content.ReadAsStringAsync());
        // The string is 1048577 single-byte characters, which is 1024 × 1024 + 1 bytes, one byte
        // over 1024 KB.
        Assert.Contains("larger than 1024 KB", await (await UploadAsync(workspaceId, "big.txt", new string('x', 1048577))).Content.ReadAsStringAsync());

        var list = $"{Api}workspace-data-sources?workspaceId={workspaceId}&filter=";
        (await _client.PostAsync($"{Api}workspace-data-sources/re-index?workspaceId={workspaceId}", null)).EnsureSuccessStatusCode();
        // The list with an empty filter must hold exactly blank.md with status 2 and 0 chunks,
        // followed by words.txt with status 1 and 2 chunks. The refused tool.exe and big.txt must
        // not appear.
        var items = (await _client.GetFromJsonAsync<JsonElement>(list)).GetProperty("items");
        Assert.Equal("blank.md:2:0 words.txt:1:2", string.Join(' ', items.EnumerateArray().Select(i => $"{i.GetProperty("fileName")}:{i.GetProperty("status")}:{i.GetProperty("chunkCount")}")));
        Assert.Single((await _client.GetFromJsonAsync<JsonElement>(list + "word")).GetProperty("items").EnumerateArray());
    }

    [Fact]
    public async Task ChatAnswersWithThePromptTheFittingChunkAndTheToolsResult()
    {
        // The upper bound of Next is exclusive, so the port falls between 20000 and 59999.
        var port = new Random().Next(20000, 60000);
        using var model = Process.Start(new ProcessStartInfo("node", $"../../../../../stubs/model-stand-in.js {port}") { RedirectStandardOutput = true })!;
        model.StandardOutput.ReadLine();
        try
        {
            var workspaceId = await NewWorkspaceAsync("Chatty", $"http://127.0.0.1:{port}/v1");
            await UploadAsync(workspaceId, "zebras.txt", "Zebras sleep standing up.");
            await UploadAsync(workspaceId, "cats.txt", "Cats purr.");
            (await _client.PostAsync($"{Api}workspaces/{workspaceId}/mcp-servers/{await NewMcpServerAsync("chat-tools")}", null)).EnsureSuccessStatusCode();

            var answer = await ChatAsync(workspaceId, "How do zebras sleep?");
            Assert.Contains("You said: How do zebras sleep?", answer);
            Assert.Contains("System: Answer as a pirate.", answer);
            Assert.Contains("Zebras sleep standing up.", answer);
            Assert.DoesNotContain("Cats purr.", answer);
            // Asking for an echo must bring back the result of the connected server's echo tool.
            Assert.Contains("Echo: please echo ahoy", await ChatAsync(workspaceId, "please echo ahoy"));

            Assert.Contains("Chatty", await _client.GetStringAsync("/AIManagement/Workspaces/Chatty"));
            // The chat page for a workspace name that does not exist must answer 404.
            Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync("/AIManagement/Chat?WorkspaceName=nope")).StatusCode);
        }
        finally
        {
            // This runs in finally so that the node process ends even when an assertion fails.
            model.Kill();
        }
    }

    private static Dictionary<string, string> Workspace(string name, string endpoint = "http://127.0.0.1:1/v1") => new()
    {
        ["WorkspaceConfiguration.Name"] = name,
        ["WorkspaceConfiguration.Endpoint"] = endpoint,
        ["WorkspaceConfiguration.ModelName"] = "stand-in",
        ["WorkspaceConfiguration.SystemPrompt"] = "Answer as a pirate."
    };

    /// <summary>
    /// Posts the create form and ignores its answer, then reads the new id back from the list by
    /// name. If creation failed, ItemAsync throws.
    /// </summary>
    private async Task<string> NewWorkspaceAsync(string name, string endpoint = "http://127.0.0.1:1/v1")
    {
        await PostAsync("/AIManagement/Workspaces/CreateModal", Workspace(name, endpoint));
        return (await ItemAsync("workspaces", name)).GetProperty("id").GetString()!;
    }

    /// <summary>
    /// Arguments is posted as a JSON array string holding the script path and stdio, and IsActive
    /// is posted as True or False from bool.ToString.
    /// </summary>
    private async Task<string> NewMcpServerAsync(string name, string command = "node", bool isActive = true)
    {
        await PostAsync("/AIManagement/McpServers/CreateModal", new()
        {
            ["McpServer.Name"] = name, ["McpServer.IsActive"] = isActive.ToString(), ["McpServer.Command"] = command,
            ["McpServer.Arguments"] = JsonSerializer.Serialize(new[] { Everything, "stdio" })
        });
        return (await ItemAsync("mcp-servers", name)).GetProperty("id").GetString()!;
    }

    /// <summary>
    /// Fetches the whole list without paging parameters. It throws unless exactly one item has the
    /// name, which is why names must stay unique across the shared app.
    /// </summary>
    private async Task<JsonElement> ItemAsync(string list, string name) =>
        (await _client.GetFromJsonAsync<JsonElement>(Api + list)).GetProperty("items").EnumerateArray().Single(i => i.GetProperty("name").GetString() == name);

    /// <summary>
    /// Sends the text as a file part with the given file name, beside the DataSource.WorkspaceId
    /// field.
    /// </summary>
    private Task<HttpResponseMessage> UploadAsync(string workspaceId, string fileName, string text) =>
        PostAsync("/AIManagement/WorkspaceDataSources/UploadModal?workspaceId=" + workspaceId, new() { ["DataSource.WorkspaceId"] = workspaceId }, (new StringContent(text), fileName));

    /// <summary>
    /// Returns the response body as text whatever the status code is.
    /// </summary>
    private async Task<string> ChatAsync(string workspaceId, string message) =>
        await (await _client.PostAsJsonAsync($"{Api}workspaces/{workspaceId}/chat", new { message })).Content.ReadAsStringAsync();

    /// <summary>Opens the page's form and posts the fields to it with the form's antiforgery token.</summary>
    private async Task<HttpResponseMessage> PostAsync(string page, Dictionary<string, string> fields, (HttpContent Content, string Name)? file = null)
    {
        // The token is cut from the hidden input's rendered markup. Because the GET is made on the
        // same client, the client also keeps the antiforgery cookie that this token is paired
        // with.
        var token = Regex.Match(await _client.GetStringAsync(page), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)").Groups[1].Value;
        var form = new MultipartFormDataContent { { new StringContent(token), "__RequestVerificationToken" } };
        foreach (var (name, value) in fields) form.Add(new StringContent(value), name);
        // A file part is added only when one is passed.
        if (file is var (content, fileName)) form.Add(content, "DataSource.File", fileName);
        return await _client.PostAsync(page, form);
    }
}
