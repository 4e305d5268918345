/*
 * Backs the modal that uploads a file as a workspace data source. GET seeds the view model with
 * the workspace id, which the form carries back in a hidden field. POST wraps the posted file in a
 * stream content object and passes it, with the description, to the data source service for that
 * workspace. The data source options are read once in the constructor and exposed to the page.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Ixtetor.AIManagement.WorkspaceDataSources;
using Ixtetor.Vcp.Content;
using System.ComponentModel.DataAnnotations;

namespace Ixtetor.AIManagement.Web.Pages.AIManagement.WorkspaceDataSources;

public class UploadModalModel : AIManagementPageModel
{
    [BindProperty]
    public UploadDataSourceViewModel DataSource { get; set; }

    protected IWorkspaceDataSourceAppService WorkspaceDataSourceAppService { get; }

    public WorkspaceDataSourceOptions DataSourceOptions { get; }

    public UploadModalModel(IWorkspaceDataSourceAppService workspaceDataSourceAppService, IOptions<WorkspaceDataSourceOptions> options)
    {
        WorkspaceDataSourceAppService = workspaceDataSourceAppService;
        DataSourceOptions = options.Value;
    }

    public virtual Task OnGetAsync(Guid workspaceId)
    {
        DataSource = new UploadDataSourceViewModel() {
            WorkspaceId = workspaceId
        };

        return Task.CompletedTask;
    }

    public virtual async Task<IActionResult> OnPostAsync()
    {
        // The file's stream, name, content type and length are passed through as they were posted.
        var input = new WorkspaceDataSourceCreateInput() {
            File = new RemoteStreamContent(
                DataSource.File.OpenReadStream(),
                DataSource.File.FileName,
                DataSource.File.ContentType,
                DataSource.File.Length,
                true
            ),
            Description = DataSource.Description
        };

        // The workspace id comes from the posted hidden field, not from the GET argument, so the
        // form must send it back.
        await WorkspaceDataSourceAppService.CreateAsync(DataSource.WorkspaceId, input);

        return NoContent();
    }

    public class UploadDataSourceViewModel
    {
        [Required]
        [HiddenInput]
        public Guid WorkspaceId { get; set; }

        [Required]
        public IFormFile File { get; set; }

        public string? Description { get; set; }
    }
}
