// Stand-in for the Vcp framework's script: ajax calls, modals opened from a URL and posted by ajax,
// messages, texts, the user's granted permissions and a plain table.
var vcp = window.vcp = window.vcp || {};

vcp.localization = {
    values: {},
    getResource: name => key => (vcp.localization.values[name] || {})[key] || key
};
vcp.auth = { grantedPolicies: [], isGranted: name => vcp.auth.grantedPolicies.includes(name) };
vcp.noop = () => { };

vcp.toast = (message, type) => {
    if (!$('#vcp-toasts').length) {
        $('<div id="vcp-toasts" class="position-fixed bottom-0 end-0 p-3" style="z-index: 2000;"></div>').appendTo('body');
    }
    const $toast = $('<div class="alert shadow"></div>').addClass('alert-' + type).text(message).appendTo('#vcp-toasts');
    setTimeout(() => $toast.remove(), 5000);
};
vcp.notify = { success: message => vcp.toast(message, 'success') };
vcp.message = { error: message => vcp.toast(message, 'danger') };

/** Calls the server; a failure is shown (unless options.silent) and rejects with { status, message }. */
vcp.ajax = options => {
    const type = options.type || 'GET', headers = {};
    let url = options.url, body = options.data;
    if (type === 'GET' && body) {
        url += (url.includes('?') ? '&' : '?') + $.param(body);
        body = undefined;
    } else if (body !== undefined && !(body instanceof FormData)) {
        body = JSON.stringify(body);
        headers['Content-Type'] = 'application/json';
    }
    return fetch(url, { method: type, headers, body }).then(response => response.text().then(text => {
        const data = text && (response.headers.get('Content-Type') || '').includes('json') ? JSON.parse(text) : text;
        if (response.ok) {
            return data;
        }
        const error = { status: response.status, message: (typeof data === 'string' && data) || data.title || response.statusText };
        if (!options.silent) {
            vcp.message.error(error.message);
        }
        throw error;
    }));
};

/**
 * A modal whose markup is the page at options.viewUrl; options.init(modalManager, args) runs before
 * it shows. Its form is posted by ajax: on success the modal closes and the result handlers run, on
 * failure the message is shown and the modal stays open.
 */
vcp.ModalManager = function (options) {
    const handlers = [];
    let $container = $();
    this.getModal = () => $container.find('.modal');
    this.onResult = handler => handlers.push(handler);
    this.setResult = result => {
        bootstrap.Modal.getOrCreateInstance(this.getModal()[0]).hide();
        handlers.forEach(handler => handler(result));
    };
    this.open = args => vcp.ajax({ url: options.viewUrl, data: args }).then(html => {
        $container = $('<div></div>').html(html).appendTo('body');
        this.getModal().on('hidden.bs.modal', () => $container.remove());
        $container.find('form').on('submit', e => {
            e.preventDefault();
            const $submit = $(e.target).find('[type=submit]').prop('disabled', true);
            vcp.ajax({ url: e.target.action, type: 'POST', data: new FormData(e.target) }).then(result => {
                vcp.notify.success('Saved successfully.');
                this.setResult(result);
            }).catch(vcp.noop).finally(() => $submit.prop('disabled', false));
        });
        if (options.init) {
            options.init(this, args);
        }
        bootstrap.Modal.getOrCreateInstance(this.getModal()[0]).show();
    }).catch(vcp.noop);
};

/**
 * Fills a table with the rows of options.load(), a promise: options.columns are { title, render(row) }
 * and options.actions are { text, visible(row), action(row) }, in a dropdown on each row.
 */
vcp.table = (selector, options) => {
    const $table = $(selector).empty(), actions = options.actions || [];
    const $head = $('<tr></tr>').appendTo($('<thead></thead>').appendTo($table));
    const $body = $('<tbody></tbody>').appendTo($table);
    const titles = (actions.length ? ['Actions'] : []).concat(options.columns.map(column => column.title));
    titles.forEach(title => $('<th></th>').text(title).appendTo($head));

    const actionsCell = row => {
        const $menu = $('<ul class="dropdown-menu"></ul>');
        actions.filter(action => !action.visible || action.visible(row)).forEach(action => $('<li><a class="dropdown-item" href="#"></a></li>')
            .appendTo($menu).find('a').text(action.text).on('click', e => { e.preventDefault(); action.action(row); }));
        return $('<td><div class="dropdown"><button type="button" class="btn btn-sm btn-primary dropdown-toggle" data-bs-toggle="dropdown"><i class="fa fa-cog"></i></button></div></td>')
            .find('.dropdown').append($menu).end();
    };

    const reload = () => options.load().then(rows => {
        $body.empty();
        if (!rows.length) {
            $('<tr><td class="text-center text-muted">No data available</td></tr>').appendTo($body).find('td').attr('colspan', titles.length);
        }
        rows.forEach(row => {
            const $row = $('<tr></tr>').appendTo($body).append(actions.length ? actionsCell(row) : []);
            options.columns.forEach(column => {
                const value = column.render(row) ?? '';
                $('<td></td>')[value instanceof $ ? 'append' : 'text'](value).appendTo($row);
            });
        });
    }).catch(vcp.noop);

    reload();
    return { reload };
};
