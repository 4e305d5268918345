using Riok.Mapperly.Abstractions;
using Ixtetor.Vcp.Mapperly;
using Ixtetor.AIManagement.Workspaces;

namespace Ixtetor.AIManagement.Web
{
    [Mapper]
    public partial class WorkspaceDtoToWorkspaceUpdateInputMapper : MapperBase<WorkspaceDto, WorkspaceUpdateInput>
    {
        /// <summary>
        /// Creates a new <see cref="WorkspaceUpdateInput"/> based on the given <paramref name="source"/>.
        /// </summary>
        public override partial WorkspaceUpdateInput Map(WorkspaceDto source);

        /// <summary>
        /// Updates an existing <see cref="WorkspaceUpdateInput"/> with the given <paramref name="source"/>.
        /// </summary>
        public override partial void Map(WorkspaceDto source, WorkspaceUpdateInput destination);
    }
}
