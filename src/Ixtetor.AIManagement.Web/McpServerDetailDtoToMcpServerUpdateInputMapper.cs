using System.CodeDom.Compiler;
using Ixtetor.AIManagement.McpServers;
using Ixtetor.Vcp.Mapperly;

namespace Ixtetor.AIManagement.Web;

public class McpServerDetailDtoToMcpServerUpdateInputMapper : MapperBase<McpServerDetailDto, McpServerUpdateInput>
{
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public override McpServerUpdateInput Map(McpServerDetailDto source)
    {
        var destination = new McpServerUpdateInput();
        destination.Name = source.Name;
        destination.DisplayName = source.DisplayName;
        destination.Description = source.Description;
        destination.TransportType = source.TransportType;
        destination.IsActive = source.IsActive;
        destination.Command = source.Command;
        destination.Arguments = source.Arguments;
        destination.WorkingDirectory = source.WorkingDirectory;
        destination.EnvironmentVariables = source.EnvironmentVariables;
        destination.Endpoint = source.Endpoint;
        destination.Headers = source.Headers;
        destination.AuthType = source.AuthType;
        destination.ApiKey = source.ApiKey;
        destination.CustomAuthHeaderName = source.CustomAuthHeaderName;
        destination.CustomAuthHeaderValue = source.CustomAuthHeaderValue;
        return destination;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    public override void Map(McpServerDetailDto source, McpServerUpdateInput destination)
    {
        destination.Name = source.Name;
        destination.DisplayName = source.DisplayName;
        destination.Description = source.Description;
        destination.TransportType = source.TransportType;
        destination.IsActive = source.IsActive;
        destination.Command = source.Command;
        destination.Arguments = source.Arguments;
        destination.WorkingDirectory = source.WorkingDirectory;
        destination.EnvironmentVariables = source.EnvironmentVariables;
        destination.Endpoint = source.Endpoint;
        destination.Headers = source.Headers;
        destination.AuthType = source.AuthType;
        destination.ApiKey = source.ApiKey;
        destination.CustomAuthHeaderName = source.CustomAuthHeaderName;
        destination.CustomAuthHeaderValue = source.CustomAuthHeaderValue;
    }
}
