// Stand-in for the workspace's model: an OpenAI-compatible chat server (POST /v1/chat/completions)
// that answers from what it was sent. It says back the last user message, the system messages and
// the tools offered; when the message names an offered tool, it first asks for that tool (its
// required arguments filled from the message), then says back the tool's result.
// Start: node stubs/model-stand-in.js <port>
const http = require('http');

const text = content => typeof content === 'string' ? content : (content || []).map(part => part.text || '').join('');

function answer(request) {
    const messages = request.messages, last = messages[messages.length - 1];
    const tools = (request.tools || []).map(tool => tool.function);
    if (last.role === 'tool') {
        return { role: 'assistant', content: 'Tool result: ' + text(last.content) };
    }
    const question = text(last.content);
    const tool = tools.find(t => question.toLowerCase().split(/[^\w-]+/).includes(t.name.toLowerCase()));
    if (tool) {
        const parameters = tool.parameters || {}, args = {};
        for (const name of parameters.required || []) {
            const type = (parameters.properties[name] || {}).type;
            args[name] = type === 'string' ? question : type === 'boolean' ? true : 1;
        }
        return { role: 'assistant', content: null, tool_calls: [{ id: 'call_1', type: 'function', function: { name: tool.name, arguments: JSON.stringify(args) } }] };
    }
    const system = messages.filter(m => m.role === 'system').map(m => 'System: ' + text(m.content));
    return { role: 'assistant', content: ['You said: ' + question, ...system, 'Tools offered: ' + (tools.map(t => t.name).join(', ') || 'none')].join('\n') };
}

http.createServer((req, res) => {
    let body = '';
    req.on('data', chunk => body += chunk);
    req.on('end', () => {
        if (req.method !== 'POST' || !req.url.endsWith('/chat/completions')) {
            return res.writeHead(404).end();
        }
        const request = JSON.parse(body), message = answer(request);
        res.writeHead(200, { 'Content-Type': 'application/json' }).end(JSON.stringify({
            id: 'chatcmpl-stand-in', object: 'chat.completion', created: Math.floor(Date.now() / 1000), model: request.model,
            choices: [{ index: 0, message, finish_reason: message.tool_calls ? 'tool_calls' : 'stop' }]
        }));
    });
}).listen(Number(process.argv[2]), '127.0.0.1', () => console.log(`Model stand-in on http://127.0.0.1:${process.argv[2]}/v1`));
