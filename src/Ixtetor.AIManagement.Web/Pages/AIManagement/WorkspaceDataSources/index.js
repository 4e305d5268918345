$(() => {
    const l = vcp.localization.getResource('AIManagement');
    const aiManagement = ixtetor.aiManagement;
    const workspaceId = $('#datasources-table').attr('data-workspace-id');
    const uploadModal = new vcp.ModalManager({ viewUrl: '/AIManagement/WorkspaceDataSources/UploadModal' });

    const table = vcp.table('#datasources-table', {
        load: () => aiManagement.workspaceDataSources.getList({ workspaceId, filter: $('#datasources-table_filter').val() }).then(result => result.items),
        columns: [
            { title: l('FileName'), render: row => row.fileName },
            { title: l('Description'), render: row => row.description },
            { title: l('ContentType'), render: row => row.contentType },
            { title: l('FileSize'), render: row => row.fileSize.toLocaleString() + ' B' },
            {
                title: l('Status'), render: row => {
                    const status = ['Pending', 'Indexed', 'Failed'][row.status];
                    return $('<span class="badge"></span>').addClass('status-' + status).text(l('DataSourceStatus:' + status));
                }
            },
            { title: l('Chunks'), render: row => row.chunkCount }
        ]
    });

    $('#datasources-table_filter_form').on('submit', e => {
        e.preventDefault();
        table.reload();
    });
    $('#refresh-datasource-button').on('click', table.reload);
    uploadModal.onResult(table.reload);
    $('#upload-datasource-button').on('click', () => uploadModal.open({ workspaceId }));
    $('#reindex-all-button').on('click', () => {
        if (confirm(l('ReIndexAllConfirmation'))) {
            aiManagement.workspaceDataSources.reIndexAll(workspaceId).then(() => {
                vcp.notify.success(l('ReIndexAllDone'));
                table.reload();
            }).catch(vcp.noop);
        }
    });
    // A renamed workspace changes the page's title and Playground link.
    aiManagement.workspaceEditModal.onResult(() => location.reload());
    $('#settings-btn').on('click', function () {
        aiManagement.workspaceEditModal.open({ id: $(this).attr('data-workspace-id') });
    });
});
