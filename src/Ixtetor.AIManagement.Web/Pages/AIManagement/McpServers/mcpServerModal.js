// The MCP server create and edit modals: only the chosen transport's tab and the chosen auth type's
// fields are shown, and the eye and copy buttons work on the secret inputs.
ixtetor.aiManagement.initMcpServerModal = modal => {
    const l = vcp.localization.getResource('AIManagement');
    const $modal = modal.getModal();
    const showTab = (id, visible) => {
        $modal.find(`a[href="#${id}"]`).parent().toggle(visible);
        $modal.find(`#${id} input[type=text]`).first().prop('required', visible);
    };
    const update = () => {
        const isStdio = $modal.find('#transportType').val() === '0';
        showTab('stdio-tab', isStdio);
        showTab('http-tab', !isStdio);
        const authType = $modal.find('#authType').val();
        $modal.find('#apiKeyAuthFields').toggle(authType === '1');
        $modal.find('#customAuthFields').toggle(authType === '2');
    };
    $modal.find('#transportType, #authType').on('change', update);
    update();

    // The edit modal holds the saved secrets in data attributes.
    $modal.find('#apiKeyInput').val($modal.find('#apiKeyInput').attr('data-api-key'));
    $modal.find('#customAuthHeaderValueInput').val($modal.find('#customAuthHeaderValueInput').attr('data-custom-auth-header-value'));

    [['#toggleApiKey', '#apiKeyInput', '#toggleApiKeyIcon'],
     ['#toggleCustomAuthHeaderValue', '#customAuthHeaderValueInput', '#toggleCustomAuthHeaderValueIcon']].forEach(([button, input, icon]) => {
        $modal.find(button).on('click', () => {
            const hidden = $modal.find(input).attr('type') === 'password';
            $modal.find(input).attr('type', hidden ? 'text' : 'password');
            $modal.find(icon).toggleClass('fa-eye', hidden).toggleClass('fa-eye-slash', !hidden);
        });
    });
    [['#copyApiKey', '#apiKeyInput'], ['#copyCustomAuthHeaderValue', '#customAuthHeaderValueInput']].forEach(([button, input]) => {
        $modal.find(button).on('click', () => navigator.clipboard.writeText($modal.find(input).val()).then(() => vcp.notify.success(l('Copied'))));
    });
};
