// The workspace edit modal, opened from the workspaces list and the data sources page's Settings.
ixtetor.aiManagement.workspaceEditModal = new vcp.ModalManager({
    viewUrl: '/AIManagement/Workspaces/EditModal',
    init: ixtetor.aiManagement.initWorkspaceModal
});
