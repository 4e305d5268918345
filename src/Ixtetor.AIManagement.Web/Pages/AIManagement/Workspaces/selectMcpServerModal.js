// Connects the MCP server picked in the list to the workspace.
ixtetor.aiManagement.selectMcpServerModal = new vcp.ModalManager({
    viewUrl: '/AIManagement/Workspaces/SelectMcpServerModal',
    init: modal => {
        const l = vcp.localization.getResource('AIManagement');
        const $modal = modal.getModal();
        let mcpServerId;
        $modal.find('#mcp-server-list a').on('click', function (e) {
            e.preventDefault();
            mcpServerId = $(this).attr('data-server-id');
            $(this).find('input[type=radio]').prop('checked', true);
            $modal.find('#connectSelectedBtn').prop('disabled', false);
        });
        $modal.find('#connectSelectedBtn').on('click', () => {
            ixtetor.aiManagement.workspaces.connectMcpServer($modal.find('#workspaceId').val(), mcpServerId).then(() => {
                vcp.notify.success(l('McpServerConnected'));
                modal.setResult();
            }).catch(vcp.noop);
        });
    }
});
