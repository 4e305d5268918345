// Connects to the MCP server and shows its name and tools, or why the connection failed.
ixtetor.aiManagement.initAvailableToolsModal = modal => {
    const $modal = modal.getModal();
    ixtetor.aiManagement.mcpServers.getTools($modal.find('#mcpServerId').val(), { silent: true }).then(result => {
        $modal.find('#server-name').text(result.serverName);
        $modal.find('#tool-count').text(result.tools.length);
        result.tools.forEach(tool => $('<div class="list-group-item"></div>').append(
            $('<div class="fw-semibold font-monospace"></div>').text(tool.name),
            $('<div class="small text-muted"></div>').text(tool.description || '')
        ).appendTo($modal.find('#tools-list')));
        $modal.find('#no-tools').toggle(!result.tools.length);
        $modal.find('#success-state').show();
    }).catch(error => {
        $modal.find('#error-message').text(error.message);
        $modal.find('#error-state').show();
    }).finally(() => $modal.find('#loading-state').hide());
};
