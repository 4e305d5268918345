using Riok.Mapperly.Abstractions;
using Ixtetor.Vcp.Mapperly;
using Ixtetor.AIManagement.Workspaces;

namespace Ixtetor.AIManagement.Web
{
    [Mapper]
    public partial class WorkspaceDtoToWorkspaceUpdateInputMapper : MapperBase<global::Ixtetor.AIManagement.Workspaces.WorkspaceDto, global::Ixtetor.AIManagement.Workspaces.WorkspaceUpdateInput>
    {
        /// <summary>
        /// Creates a new <see cref="global::Ixtetor.AIManagement.Workspaces.WorkspaceUpdateInput"/> based on the given <paramref name="source"/>.
        /// </summary>
        public override partial global::Ixtetor.AIManagement.Workspaces.WorkspaceUpdateInput Map(global::Ixtetor.AIManagement.Workspaces.WorkspaceDto source);

        /// <summary>
        /// Updates an existing <see cref="global::Ixtetor.AIManagement.Workspaces.WorkspaceUpdateInput"/> with the given <paramref name="source"/>.
        /// </summary>
        public override partial void Map(global::Ixtetor.AIManagement.Workspaces.WorkspaceDto source, global::Ixtetor.AIManagement.Workspaces.WorkspaceUpdateInput destination);
    }
}
