// The chat box of the AI Management chat page: each message is sent with the conversation so far,
// and the workspace's answer is shown below it.
$(() => {
    const $box = $('#chat-box');
    const $messages = $box.find('#chat-messages');
    const $message = $box.find('#chat-message');
    const history = [];
    const show = (role, text) => {
        $('<div class="p-2 mb-2 rounded" style="white-space: pre-wrap;"></div>').addClass(role === 'user' ? 'bg-primary-subtle ms-5' : 'bg-body-secondary me-5')
            .text(text).appendTo($messages);
        $box[0].scrollIntoView(false);
    };

    $box.find('#chat-form').on('submit', function (e) {
        e.preventDefault();
        const message = $message.val().trim();
        if (!message) {
            return;
        }
        const $send = $(this).find('[type=submit]').prop('disabled', true);
        $message.val('');
        show('user', message);
        ixtetor.aiManagement.workspaces.chat($box.attr('data-workspace-id'), { message, history }).then(answer => {
            history.push({ role: 'user', content: message }, { role: 'assistant', content: answer });
            show('assistant', answer);
        }).catch(vcp.noop).finally(() => $send.prop('disabled', false));
    });
    $message.on('keydown', e => {
        if (e.key === 'Enter' && !e.shiftKey) {
            e.preventDefault();
            $box.find('#chat-form').trigger('submit');
        }
    });
});
