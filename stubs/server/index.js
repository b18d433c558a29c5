// Stand-in for the game's servers: reads ../hosts.json (or the file GAMES_HOSTS names) (server origin as written in src -> local
// address), groups its keys by port and starts, per port, one HTTP server with a socket.io 4.8
// server on 127.0.0.1. Each port is answered by the modules that SERVERS names for its hosts.
// State is kept in memory only. Start with `node stubs/server`.
//
// A module (modules/*.js) exports:
//   routes: { 'METHOD /path/:param': handler }   METHOD may be '*'; paths match case-insensitively
//     handler(req, res): req = { method, path, query, body, files, params, headers, raw, port, origin }
//       body: fields of a JSON, urlencoded or multipart body; files: { field: { filename, type, data } }
//       origin: the first http(s) origin in hosts.json for this port, as written in src
//     res.json(value, status = 200), res.send(bufferOrString, contentType, status = 200)
//   socket(socket, io, ctx)   optional: called for every socket.io connection on the module's ports
'use strict';
const fs = require('fs');
const http = require('http');
const path = require('path');
const { Server } = require('socket.io');

// Host (and port) as written in src, lower case, without scheme -> modules that answer it.
const SERVERS = {
  'node.cardgame.example': ['common', 'cardgame'],            // common API (clubs, banners, password) + CheckPreviousGameStatus socket
  '203.0.113.10:3005': ['common'],                            // GameConstants.COMMON_API_URL
  'node.gameserver.example': ['common', 'ludogame', 'ludo', 'rummyrooms'], // GameConstants.NORMAL_GAMES_URL (GAME_URLS), withdraw; Ludo FortuneWheelScript transferamount; getrummyrooms
  'api.gameserver.example': ['common'],                       // avatar_controller updateimage
  'payment.gameserver.example': ['common'],                   // GameConstants.PAYMENT_BASE_URL (Kyc, withdraw)
  'rummy.gameserver.example': ['cardgame'],                   // GameConstants.Rummy_socket_url
  'game-server.example': ['ludo', 'ludogame'],               // Ludo's CheckPreviousGameStatus socket
  'andarbahar.gameserver.example': ['andarbahar'],            // GameConstants.andarbahar_socket_url
  'dvst.gameserver.example': ['dragontiger'],                 // GameConstants.dragon_vs_tiger_socket_url
  '7updown.gameserver.example': ['updown7'],                  // GameConstants._7updown_socket_url
  '203.0.113.10:3032': ['tournaments'],                       // GameConstants.TOURNAMAMENT_URL
  'gameserver.example': ['teenpatti'],                        // GameConstants.teenpatti_socket_url
  'cardgame.example:5000': ['teenpatti'],                     // Teen Patti REST (TestSocketIO.myIp, BuyCoins payment page)
  'node.cardgameserver.example': ['ludo', 'ludogame'],                    // Ludo.GameConstant.BASE_URL
  'ludo.cardgameserver.example': ['ludo'],                    // Ludo.GameConstant.SOCKET_BASE_URL
  'ludo.gameserver.example': ['ludo'],                        // GameConstants.Ludo_socket_url
  'ludo-server.example': ['ludo', 'ludogame'],                            // Ludo SocketController socket
  '203.0.113.10:3003': ['tournaments', 'ludo', 'ludogame'],               // Ludo TOURNAMENT_BASE_URL REST + Ludo tournament socket
  '203.0.113.10': ['ludo'],                                   // Ludo.GameConstant.BASE_URL_image
  'node.api.example': ['ludo'],                               // Ludo RegistrationManager sendotp/resendOtp
  'payment.cardgameserver.example': ['ludo'],                 // Ludo.GameConstant.PAYMENT_BASE_URL
  '203.0.113.20': ['ludo'],                                   // Ludo withdraw PhpApis
  'graph.facebook.com': ['ludo'],                             // Facebook profile pictures (Ludo MainMenuController)
};

const log = (...parts) => console.log(parts.join(' '));
const short = (v) => { let s; try { s = JSON.stringify(v); } catch (e) { s = String(v); } return s && s.length > 300 ? s.slice(0, 300) + '...' : s; };

// ---- bodies -------------------------------------------------------------------------------
function parseUrlEncoded(text) {
  const out = {};
  for (const [k, v] of new URLSearchParams(text)) out[k] = v;
  return out;
}

function parseMultipart(buf, boundary) {
  const fields = {}, files = {};
  const delim = Buffer.from('--' + boundary), next = Buffer.from('\r\n--' + boundary);
  let pos = buf.indexOf(delim);
  while (pos >= 0) {
    let start = pos + delim.length;
    if (buf.slice(start, start + 2).toString() === '--') break; // closing delimiter
    if (buf.slice(start, start + 2).toString() === '\r\n') start += 2;
    const end = buf.indexOf(next, start);
    if (end < 0) break;
    const part = buf.slice(start, end);
    const headEnd = part.indexOf('\r\n\r\n');
    const head = headEnd < 0 ? '' : part.slice(0, headEnd).toString();
    const data = headEnd < 0 ? part : part.slice(headEnd + 4);
    const name = (/\bname="([^"]*)"/i.exec(head) || [])[1];
    const filename = (/filename="([^"]*)"/i.exec(head) || [])[1];
    const type = (/content-type:\s*([^\r\n]+)/i.exec(head) || [])[1];
    if (name !== undefined) {
      if (filename !== undefined) files[name] = { filename, type: type || 'application/octet-stream', data };
      else fields[name] = data.toString('utf8');
    }
    pos = end + 2;
  }
  return { fields, files };
}

function parseBody(raw, contentType) {
  const type = (contentType || '').toLowerCase();
  const text = raw.toString('utf8');
  const asJson = () => { try { const v = JSON.parse(text); return v && typeof v === 'object' ? v : { value: v }; } catch (e) { return null; } };
  if (!raw.length) return { body: {}, files: {} };
  if (type.startsWith('multipart/form-data')) {
    const b = /boundary=(?:"([^"]+)"|([^;]+))/i.exec(contentType);
    if (b) { const m = parseMultipart(raw, (b[1] || b[2]).trim()); return { body: m.fields, files: m.files }; }
  }
  if (type.includes('json') || /^\s*[\[{]/.test(text)) { const j = asJson(); if (j) return { body: j, files: {} }; }
  const form = parseUrlEncoded(text);
  // A JSON text sent as a url-encoded form (UnityWebRequest.Post(url, string)) decodes to one key.
  const keys = Object.keys(form);
  if (keys.length === 1 && form[keys[0]] === '' && /^\s*[\[{]/.test(keys[0])) { try { return { body: JSON.parse(keys[0]), files: {} }; } catch (e) { /* keep form */ } }
  return { body: form, files: {} };
}

// ---- routing ------------------------------------------------------------------------------
function compile(mod) {
  return Object.entries(mod.routes || {}).map(([key, handler]) => {
    const [method, pattern] = key.trim().split(/\s+/);
    const names = [];
    const re = new RegExp('^' + pattern.replace(/\/+$/, '').split('/').map((seg) =>
      seg.startsWith(':') ? (names.push(seg.slice(1)), '([^/]+)') : seg.replace(/[.*+?^${}()|[\]\\]/g, '\\$&')).join('/') + '/?$', 'i');
    return { method: method.toUpperCase(), re, names, handler };
  });
}

function helpers(res) {
  res.send = (body, type, status = 200) => {
    const data = Buffer.isBuffer(body) ? body : Buffer.from(String(body));
    res.writeHead(status, { 'Content-Type': type || 'text/plain; charset=utf-8', 'Content-Length': data.length, 'Access-Control-Allow-Origin': '*' });
    res.end(data);
  };
  res.json = (value, status = 200) => res.send(JSON.stringify(value), 'application/json; charset=utf-8', status);
  return res;
}

function start() {
  const hosts = JSON.parse(fs.readFileSync(process.env.GAMES_HOSTS || path.join(__dirname, '..', 'hosts.json'), 'utf8'));
  const ports = new Map(); // port -> { keys, modules }
  for (const [key, target] of Object.entries(hosts)) {
    if (typeof target !== 'string') continue;
    const port = Number(new URL(target).port);
    if (!ports.has(port)) ports.set(port, { keys: [], modules: [] });
    const entry = ports.get(port);
    entry.keys.push(key);
    const host = key.replace(/^[a-z][a-z0-9+.-]*:\/\//i, '').replace(/\/.*$/, '').toLowerCase();
    for (const name of SERVERS[host] || []) if (!entry.modules.includes(name)) entry.modules.push(name);
  }

  const loaded = {};
  const load = (name) => loaded[name] || (loaded[name] = { name, mod: require('./modules/' + name), routes: null });

  for (const [port, entry] of ports) {
    const mods = entry.modules.map(load);
    for (const m of mods) if (!m.routes) m.routes = compile(m.mod);
    const origin = entry.keys.find((k) => /^https?:\/\//i.test(k)) || entry.keys[0];
    const ctx = { port, origin, keys: entry.keys, modules: entry.modules };

    const server = http.createServer((req, res) => {
      helpers(res);
      const url = new URL(req.url, 'http://127.0.0.1');
      log(port, req.method, url.pathname + url.search);
      const chunks = [];
      req.on('data', (c) => chunks.push(c));
      req.on('end', async () => {
        const raw = Buffer.concat(chunks);
        const parsed = parseBody(raw, req.headers['content-type']);
        const request = { method: req.method, path: url.pathname, query: Object.fromEntries(url.searchParams), body: parsed.body,
          files: parsed.files, params: {}, headers: req.headers, raw, port, origin };
        try {
          for (const m of mods) for (const r of m.routes) {
            if (r.method !== '*' && r.method !== req.method) continue;
            const hit = r.re.exec(url.pathname);
            if (!hit) continue;
            r.names.forEach((n, i) => { request.params[n] = decodeURIComponent(hit[i + 1]); });
            await r.handler(request, res, ctx);
            if (!res.headersSent) res.json({ status: false, message: 'handler sent no reply' }, 500);
            return;
          }
          res.json({ status: false, message: 'not found' }, 404);
        } catch (err) {
          log(port, 'error', req.method, url.pathname, err && err.stack || err);
          if (!res.headersSent) res.json({ status: false, message: String(err && err.message || err) }, 500);
        }
      });
    });

    const io = new Server(server, { allowEIO3: true, cors: { origin: '*' } });
    io.on('connection', (socket) => {
      log(port, 'socket', socket.id, 'connect', socket.nsp.name);
      socket.onAny((event, ...args) => log(port, 'socket', socket.id, '<-', event, short(args)));
      socket.onAnyOutgoing((event, ...args) => log(port, 'socket', socket.id, '->', event, short(args)));
      socket.on('disconnect', (reason) => log(port, 'socket', socket.id, 'disconnect', reason));
      for (const m of mods) if (typeof m.mod.socket === 'function') m.mod.socket(socket, io, ctx);
    });

    server.listen(port, '127.0.0.1', () => log('listening', port));
  }
}

if (require.main === module) start();
module.exports = { start, parseBody, parseMultipart, SERVERS };
