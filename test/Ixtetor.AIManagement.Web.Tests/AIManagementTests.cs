using System.Net;
using System.Net.Http.Json;
using static Ixtetor.AIManagement.Web.Tests.AIManagementFactory;

namespace Ixtetor.AIManagement.Web.Tests;

public class AIManagementTests(AIManagementFactory factory) : IClassFixture<AIManagementFactory>
{
    private const string Workspaces = "/api/ai-management/workspaces", McpServers = "/api/ai-management/mcp-servers";
    private readonly HttpClient _client = factory.CreateClient();

    [Fact]
    public async Task McpServerCreateModalAnswersOnlyWithItsPermission()
    {
        var page = await _client.GetAsync("/AIManagement/McpServers/CreateModal");
        Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        Assert.Contains("name=\"McpServer.Name\"", await page.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.Forbidden, (await factory.Without("AIManagement.McpServers.Create").GetAsync("/AIManagement/McpServers/CreateModal")).StatusCode);
    }

    [Fact]
    public async Task MenuToolbarAndPagesFollowThePermissions()
    {
        var page = await _client.GetStringAsync("/AIManagement/Workspaces");
        Assert.Contains("href=\"/AIManagement/McpServers\"", page);
        Assert.Contains("id=\"create-workspace-button\"", page);

        var client = factory.Without("AIManagement.McpServers", "AIManagement.Workspaces.Create");
        page = await client.GetStringAsync("/AIManagement/Workspaces");
        Assert.Contains("href=\"/AIManagement/Workspaces\"", page);
        Assert.DoesNotContain("href=\"/AIManagement/McpServers\"", page);
        Assert.DoesNotContain("create-workspace-button", page);
        Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync("/AIManagement/McpServers")).StatusCode);
        Assert.DoesNotContain("fa-robot", await factory.Without("AIManagement.Workspaces").GetStringAsync("/AIManagement/McpServers"));
    }

    [Fact]
    public async Task WorkspaceIsCreatedAndEditedAndItsNameIsUnique()
    {
        var id = await CreateAsync(_client, "/AIManagement/Workspaces/CreateModal", Workspace("Alpha"), Workspaces, "Alpha");
        var form = await _client.GetStringAsync($"/AIManagement/Workspaces/EditModal?id={id}");
        Assert.Contains("value=\"http://127.0.0.1:1/v1\"", form);
        Assert.Contains("Answer as a pirate.", form);

        var fields = Workspace("Alpha");
        fields["Id"] = id;
        fields["WorkspaceConfiguration.Description"] = "Changed";
        Assert.Equal(HttpStatusCode.NoContent, (await PostFormAsync(_client, $"/AIManagement/Workspaces/EditModal?id={id}", fields)).StatusCode);
        Assert.Equal("Changed", (await GetItemAsync(_client, Workspaces, "Alpha")).GetProperty("description").GetString());

        var duplicate = await PostFormAsync(_client, "/AIManagement/Workspaces/CreateModal", Workspace("Alpha"));
        Assert.Equal(HttpStatusCode.BadRequest, duplicate.StatusCode);
        Assert.Contains("already a workspace named Alpha", await duplicate.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task McpServerIsCreatedAndEdited()
    {
        var fields = new Dictionary<string, string>
        {
            ["McpServer.Name"] = "remote", ["McpServer.TransportType"] = "2", ["McpServer.Endpoint"] = "http://127.0.0.1:1/mcp",
            ["McpServer.Headers"] = "{\"X-Team\": \"a\"}", ["McpServer.AuthType"] = "1", ["McpServer.ApiKey"] = "secret-key"
        };
        var id = await CreateAsync(_client, "/AIManagement/McpServers/CreateModal", fields, McpServers, "remote");
        var form = await _client.GetStringAsync($"/AIManagement/McpServers/EditModal?id={id}");
        Assert.Contains("data-api-key=\"secret-key\"", form);
        Assert.Contains("<option value=\"2\" selected=\"selected\">", form);

        fields["Id"] = id;
        fields["McpServer.DisplayName"] = "Remote tools";
        Assert.Equal(HttpStatusCode.NoContent, (await PostFormAsync(_client, $"/AIManagement/McpServers/EditModal?id={id}", fields)).StatusCode);
        Assert.Equal("Remote tools", (await GetItemAsync(_client, McpServers, "remote")).GetProperty("displayName").GetString());
    }

    [Fact]
    public async Task AvailableToolsComeFromTheServerOrTellWhyItFailed()
    {
        var id = await CreateAsync(_client, "/AIManagement/McpServers/CreateModal", EverythingServer("everything"), McpServers, "everything");
        var tools = await _client.GetStringAsync($"{McpServers}/{id}/tools");
        Assert.Contains("\"name\":\"echo\"", tools);

        var missing = EverythingServer("missing");
        missing["McpServer.Command"] = "no-such-command";
        id = await CreateAsync(_client, "/AIManagement/McpServers/CreateModal", missing, McpServers, "missing");
        var failure = await _client.GetAsync($"{McpServers}/{id}/tools");
        Assert.Equal(HttpStatusCode.BadRequest, failure.StatusCode);
        Assert.NotEmpty(await failure.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task ConnectedAndInactiveMcpServersAreNotOffered()
    {
        var workspaceId = await CreateAsync(_client, "/AIManagement/Workspaces/CreateModal", Workspace("Connecting"), Workspaces, "Connecting");
        var first = await CreateAsync(_client, "/AIManagement/McpServers/CreateModal", EverythingServer("first"), McpServers, "first");
        await CreateAsync(_client, "/AIManagement/McpServers/CreateModal", EverythingServer("second"), McpServers, "second");
        var inactive = EverythingServer("inactive");
        inactive["McpServer.IsActive"] = "false";
        await CreateAsync(_client, "/AIManagement/McpServers/CreateModal", inactive, McpServers, "inactive");

        var modal = $"/AIManagement/Workspaces/SelectMcpServerModal?workspaceId={workspaceId}";
        var offered = await _client.GetStringAsync(modal);
        Assert.Contains($"data-server-id=\"{first}\"", offered);
        Assert.DoesNotContain(">inactive<", offered);
        (await _client.PostAsync($"{Workspaces}/{workspaceId}/mcp-servers/{first}", null)).EnsureSuccessStatusCode();
        offered = await _client.GetStringAsync(modal);
        Assert.DoesNotContain($"data-server-id=\"{first}\"", offered);
        Assert.Contains(">second<", offered);
    }

    [Fact]
    public async Task UploadedFileIsIndexedHeldToTheOptionsAndReIndexed()
    {
        var workspaceId = await CreateAsync(_client, "/AIManagement/Workspaces/CreateModal", Workspace("Files"), Workspaces, "Files");
        var upload = $"/AIManagement/WorkspaceDataSources/UploadModal?workspaceId={workspaceId}";
        var fields = new Dictionary<string, string> { ["DataSource.WorkspaceId"] = workspaceId, ["DataSource.Description"] = "Notes" };
        var words = string.Join(' ', Enumerable.Range(0, 200).Select(i => $"word{i}"));
        Assert.Equal(HttpStatusCode.NoContent, (await PostFormAsync(_client, upload, fields, new StringContent(words))).StatusCode);

        var list = $"/api/ai-management/workspace-data-sources?workspaceId={workspaceId}&filter=note";
        var item = (await _client.GetFromJsonAsync<System.Text.Json.JsonElement>(list)).GetProperty("items")[0];
        Assert.Equal(("notes.txt", 1, 2), (item.GetProperty("fileName").GetString(), item.GetProperty("status").GetInt32(), item.GetProperty("chunkCount").GetInt32()));

        var empty = await PostFormAsync(_client, upload, fields, new StringContent(" "));
        Assert.Equal(2, (await _client.GetFromJsonAsync<System.Text.Json.JsonElement>(list)).GetProperty("items")[1].GetProperty("status").GetInt32());
        Assert.Equal(HttpStatusCode.NoContent, empty.StatusCode);

        (await _client.PostAsync($"/api/ai-management/workspace-data-sources/re-index?workspaceId={workspaceId}", null)).EnsureSuccessStatusCode();
        item = (await _client.GetFromJsonAsync<System.Text.Json.JsonElement>(list)).GetProperty("items")[0];
        Assert.Equal(2, item.GetProperty("chunkCount").GetInt32());
    }

    [Fact]
    public async Task DisallowedOrTooLargeFileIsRefusedWithTheReason()
    {
        var workspaceId = await CreateAsync(_client, "/AIManagement/Workspaces/CreateModal", Workspace("Refusing"), Workspaces, "Refusing");
        var upload = $"/AIManagement/WorkspaceDataSources/UploadModal?workspaceId={workspaceId}";
        var fields = new Dictionary<string, string> { ["DataSource.WorkspaceId"] = workspaceId };
        var file = new StringContent("x");
        var form = await _client.GetStringAsync(upload);
        var refused = await PostFormAsync(_client, upload, fields, new StringContent(new string('x', 1024 * 1024 + 1)));
        Assert.Contains("larger than 1024 KB", await refused.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task ChatAnswersWithThePromptTheFittingChunkAndTheToolsResult()
    {
        var (model, endpoint) = StartModel();
        try
        {
            var workspaceId = await CreateAsync(_client, "/AIManagement/Workspaces/CreateModal", Workspace("Chatty", endpoint), Workspaces, "Chatty");
            var upload = $"/AIManagement/WorkspaceDataSources/UploadModal?workspaceId={workspaceId}";
            await PostFormAsync(_client, upload, new() { ["DataSource.WorkspaceId"] = workspaceId }, new StringContent("Zebras sleep standing up."));
            var serverId = await CreateAsync(_client, "/AIManagement/McpServers/CreateModal", EverythingServer("chat-tools"), McpServers, "chat-tools");
            (await _client.PostAsync($"{Workspaces}/{workspaceId}/mcp-servers/{serverId}", null)).EnsureSuccessStatusCode();

            var answer = await (await _client.PostAsJsonAsync($"{Workspaces}/{workspaceId}/chat", new { message = "How do zebras sleep?" })).Content.ReadAsStringAsync();
            Assert.Contains("You said: How do zebras sleep?", answer);
            Assert.Contains("System: Answer as a pirate.", answer);
            Assert.Contains("Zebras sleep standing up.", answer);
            Assert.Contains("echo", answer);

            answer = await (await _client.PostAsJsonAsync($"{Workspaces}/{workspaceId}/chat", new { message = "please echo ahoy" })).Content.ReadAsStringAsync();
            Assert.Contains("Echo: please echo ahoy", answer);

            Assert.Contains("Chatty", await _client.GetStringAsync("/AIManagement/Workspaces/Chatty"));
            Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync("/AIManagement/Chat?WorkspaceName=nope")).StatusCode);
        }
        finally
        {
            model.Kill();
        }
    }
}
