$(() => {
    const l = vcp.localization.getResource('AIManagement');
    const aiManagement = ixtetor.aiManagement;
    const granted = name => () => vcp.auth.isGranted(name);
    const createModal = new vcp.ModalManager({ viewUrl: '/AIManagement/Workspaces/CreateModal', init: aiManagement.initWorkspaceModal });

    const table = vcp.table('#workspaces-table', {
        load: () => aiManagement.workspaces.getList().then(result => result.items),
        actions: [
            { text: l('Edit'), visible: granted('AIManagement.Workspaces.Update'), action: row => aiManagement.workspaceEditModal.open({ id: row.id }) },
            { text: l('DataSources'), action: row => location.href = '/AIManagement/WorkspaceDataSources?WorkspaceId=' + row.id },
            { text: l('ConnectMcpServer'), visible: granted('AIManagement.Workspaces.Update'), action: row => aiManagement.selectMcpServerModal.open({ workspaceId: row.id }) },
            { text: l('Playground'), visible: granted('AIManagement.Workspaces.Playground'), action: row => location.href = '/AIManagement/Workspaces/' + encodeURIComponent(row.name) }
        ],
        columns: [
            { title: l('Name'), render: row => row.name },
            { title: l('Description'), render: row => row.description },
            { title: l('ModelName'), render: row => row.modelName }
        ]
    });

    createModal.onResult(table.reload);
    aiManagement.workspaceEditModal.onResult(table.reload);
    $('#create-workspace-button').on('click', () => createModal.open());
});
