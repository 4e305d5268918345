using System.Threading.Tasks;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.McpServers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Localization;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.McpServers;

public class CreateModalModel : AIManagementPageModel
{
    [BindProperty(SupportsGet = true)]
    public string? CallName { get; set; }

    public IStringLocalizer<AIManagementResource> L { get; }

    [BindProperty]
    public McpServerCreateDto McpServer { get; set; }

    public CreateModalModel(IStringLocalizer<AIManagementResource> l)
    {
        L = l;
        McpServer = null!;
    }

    public async Task OnGetAsync()
    {
    }

    public async Task<NoContentResult> OnPostAsync()
    {
        ValidateModel();

        await McpServersAppService.CreateAsync(ObjectMapper.Map<McpServerCreateDto, McpServerCreateUpdateDto>(McpServer));

        return NoContent();
    }
}
