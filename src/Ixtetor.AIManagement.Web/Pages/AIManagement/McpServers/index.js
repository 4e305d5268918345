$(() => {
    const l = vcp.localization.getResource('AIManagement');
    const aiManagement = ixtetor.aiManagement;
    const createModal = new vcp.ModalManager({ viewUrl: '/AIManagement/McpServers/CreateModal', init: aiManagement.initMcpServerModal });
    const editModal = new vcp.ModalManager({ viewUrl: '/AIManagement/McpServers/EditModal', init: aiManagement.initMcpServerModal });
    const availableToolsModal = new vcp.ModalManager({ viewUrl: '/AIManagement/McpServers/AvailableToolsModal', init: aiManagement.initAvailableToolsModal });

    const table = vcp.table('#mcp-servers-table', {
        load: () => aiManagement.mcpServers.getList().then(result => result.items),
        actions: [
            { text: l('Edit'), visible: () => vcp.auth.isGranted('AIManagement.McpServers.Update'), action: row => editModal.open({ id: row.id }) },
            { text: l('AvailableTools'), action: row => availableToolsModal.open({ id: row.id }) }
        ],
        columns: [
            { title: l('Name'), render: row => row.displayName || row.name },
            { title: l('Description'), render: row => row.description },
            { title: l('TransportType'), render: row => l('TransportType:' + ['StdIo', 'Sse', 'StreamableHttp'][row.transportType]) },
            { title: l('IsActive'), render: row => row.isActive ? l('Yes') : l('No') }
        ]
    });

    createModal.onResult(table.reload);
    editModal.onResult(table.reload);
    $('#create-mcp-server-button').on('click', () => createModal.open());
});
