// Shared by the workspace create and edit modals: the API key's eye button.
ixtetor.aiManagement.initWorkspaceModal = modal => {
    modal.getModal().find('#toggleWorkspaceApiKey').on('click', function () {
        const $input = $(this).siblings('input');
        const hidden = $input.attr('type') === 'password';
        $input.attr('type', hidden ? 'text' : 'password');
        $(this).find('i').toggleClass('fa-eye', hidden).toggleClass('fa-eye-slash', !hidden);
    });
};
