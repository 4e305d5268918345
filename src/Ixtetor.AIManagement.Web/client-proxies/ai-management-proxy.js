// The JS client of the AI Management HTTP API (Controllers/*).
var ixtetor = window.ixtetor = window.ixtetor || {};

(() => {
    const api = '/api/ai-management/';
    ixtetor.aiManagement = {
        workspaces: {
            getList: () => vcp.ajax({ url: api + 'workspaces' }),
            connectMcpServer: (id, mcpServerId) => vcp.ajax({ url: `${api}workspaces/${id}/mcp-servers/${mcpServerId}`, type: 'POST' }),
            chat: (id, input) => vcp.ajax({ url: `${api}workspaces/${id}/chat`, type: 'POST', data: input })
        },
        mcpServers: {
            getList: input => vcp.ajax({ url: api + 'mcp-servers', data: input }),
            getTools: (id, ajaxOptions) => vcp.ajax({ url: `${api}mcp-servers/${id}/tools`, ...ajaxOptions })
        },
        workspaceDataSources: {
            getList: input => vcp.ajax({ url: api + 'workspace-data-sources', data: input }),
            reIndexAll: workspaceId => vcp.ajax({ url: `${api}workspace-data-sources/re-index?workspaceId=${workspaceId}`, type: 'POST' })
        }
    };
})();
