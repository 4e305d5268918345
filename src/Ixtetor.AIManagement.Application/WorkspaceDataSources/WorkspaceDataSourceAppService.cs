/*
 * Stores files uploaded to a workspace and splits their UTF-8 text into word chunks, which
 * WorkspaceAppService scores against chat messages. CreateAsync checks the workspace, the
 * extension and the size, copies the whole upload into memory, indexes it and saves.
 * ReIndexAllAsync rebuilds the chunks of every file in a workspace from the stored bytes. In both
 * paths Index runs before SaveChangesAsync, so the chunks and the status are written in the same
 * save as the file.
 */
using System.Text;
using System.Text.RegularExpressions;
using Ixtetor.AIManagement.Localization;
using Ixtetor.AIManagement.Workspaces;
using Ixtetor.Vcp;
using Ixtetor.Vcp.Application.Dtos;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace Ixtetor.AIManagement.WorkspaceDataSources;

public class WorkspaceDataSourceAppService(AIManagementDbContext db, IOptions<WorkspaceDataSourceOptions> options, IStringLocalizer<AIManagementResource> l)
    : IWorkspaceDataSourceAppService
{
    /// <summary>The words of a chunk of text.</summary>
    private const int ChunkWordCount = 150;

    public async Task<WorkspaceDataSourceDto> CreateAsync(Guid workspaceId, WorkspaceDataSourceCreateInput input)
    {
        // Only checks that the workspace exists; the entity itself is not used.
        _ = await db.Workspaces.FindAsync(workspaceId) ?? throw new EntityNotFoundException(typeof(Workspace), workspaceId);
        // GetFileName drops any directory part sent by the client, so "docs/notes.md" becomes
        // "notes.md". A missing name becomes empty, and its empty extension then fails the check
        // below.
        var fileName = Path.GetFileName(input.File.FileName ?? "");
        // The comparison ignores case, so ".MD" passes.
        if (!options.Value.AllowedFileExtensions.Contains(Path.GetExtension(fileName), StringComparer.OrdinalIgnoreCase))
        {
            throw new UserFriendlyException(l["FileTypeNotAllowed", string.Join(", ", options.Value.AllowedFileExtensions)]);
        }
        using var content = new MemoryStream();
        // The upload is disposed as soon as its bytes are copied, before the size check.
        using (input.File)
        {
            await input.File.GetStream().CopyToAsync(content);
        }
        // The size is known only after the whole stream is read, so an oversized file is fully in
        // memory when it is rejected.
        if (content.Length > options.Value.MaxFileSize)
        {
            // With the configured 1,048,576 bytes the message is given 1024.
            throw new UserFriendlyException(l["FileTooLarge", options.Value.MaxFileSize / 1024]);
        }

        var dataSource = new WorkspaceDataSource
        {
            WorkspaceId = workspaceId,
            FileName = fileName,
            ContentType = input.File.ContentType,
            FileSize = content.Length,
            Description = input.Description,
            Content = content.ToArray()
        };
        // Fills Chunks and Status before the entity is added, so the chunks are inserted together
        // with the data source.
        Index(dataSource);
        db.WorkspaceDataSources.Add(dataSource);
        await db.SaveChangesAsync();
        return dataSource.ToDto();
    }

    public async Task<PagedResultDto<WorkspaceDataSourceDto>> GetListAsync(WorkspaceDataSourceGetListInput input)
    {
        var query = db.WorkspaceDataSources.Where(d => d.WorkspaceId == input.WorkspaceId);
        if (!input.Filter.IsNullOrEmpty())
        {
            // Substring match on the file name or the description; a row with a null Description
            // can match only by file name.
            query = query.Where(d => d.FileName.Contains(input.Filter!) || d.Description!.Contains(input.Filter!));
        }
        var items = await query.OrderBy(d => d.FileName).Skip(input.SkipCount).Take(input.MaxResultCount).ProjectToDto().ToListAsync();
        return new(await query.CountAsync(), items);
    }

    public async Task ReIndexAllAsync(Guid workspaceId)
    {
        // The chunks are loaded so Index can clear the old ones. Without Include the list would
        // start empty, and the new chunks would be saved alongside the old rows.
        var dataSources = await db.WorkspaceDataSources.Include(d => d.Chunks).Where(d => d.WorkspaceId == workspaceId).ToListAsync();
        dataSources.ForEach(Index);
        await db.SaveChangesAsync();
    }

    /// <summary>Splits the file's text into chunks of words; a file with no text fails.</summary>
    private static void Index(WorkspaceDataSource dataSource)
    {
        // Any run of whitespace separates words, and the empty pieces left by leading or trailing
        // whitespace are dropped. For example, 320 words give chunks of 150, 150 and 20 words,
        // with Index 0, 1 and 2.
        var words = Regex.Split(Encoding.UTF8.GetString(dataSource.Content), @"\s+").Where(w => w.Length > 0).ToArray();
        // Clears the previous chunks so that re-indexing replaces them instead of appending
        // duplicates.
        dataSource.Chunks.Clear();
        dataSource.Chunks.AddRange(words.Chunk(ChunkWordCount).Select((chunk, index) =>
            new WorkspaceDataSourceChunk { Index = index, Text = string.Join(' ', chunk) }));
        dataSource.Status = dataSource.Chunks.Count > 0 ? WorkspaceDataSourceStatus.Indexed : WorkspaceDataSourceStatus.Failed;
    }
}
