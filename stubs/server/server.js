// Stand-in for the game servers (not the real servers): one plain Node program that answers the HTTP paths and
// socket.io events the client code sends and listens for, on the ports the code names. It keeps just enough state
// (users, wallet, rooms, tables, turns) for the jobs to run; its data sits in data.json beside it.
// Each area adds its routes and events in its own module (<area>.js) through the context built here.
const fs = require('fs');
const path = require('path');
const http = require('http');
const { Server } = require('socket.io');

const data = JSON.parse(fs.readFileSync(path.join(__dirname, 'data.json'), 'utf8'));
const PORTS = { api: 3000, casino: 3001, ludo: 3012, rummy: 3013, teenpatti: 3014 };
const HOST = process.env.SERVER_HOST || '127.0.0.1';

// HTTP routes: routes[port][path] = (body, req) => reply object (or a Promise of one).
const routes = {};
function route(port, p, handler) { (routes[port] = routes[port] || {})[p] = handler; }

function readBody(req) {
  return new Promise(resolve => {
    const chunks = [];
    req.on('data', c => chunks.push(c));
    req.on('end', () => resolve(Buffer.concat(chunks)));
  });
}

function parseBody(buf, req) {
  const text = buf.toString('utf8');
  const type = req.headers['content-type'] || '';
  if (type.includes('application/x-www-form-urlencoded')) return Object.fromEntries(new URLSearchParams(text));
  try { return text ? JSON.parse(text) : {}; } catch (e) { return { raw: text }; }
}

function userFromRequest(req) {
  const auth = req.headers['authorization'] || '';
  const token = auth.replace(/^Bearer\s+/i, '');
  return data.users.find(u => u.token && u.token === token) || null;
}

function makeHttpServer(port) {
  return http.createServer(async (req, res) => {
    const url = new URL(req.url, 'http://localhost');
    const handler = (routes[port] || {})[url.pathname];
    const body = parseBody(await readBody(req), req);
    if (!handler) {
      res.writeHead(404, { 'Content-Type': 'application/json' });
      return res.end(JSON.stringify({ success: 0, message: 'Not found: ' + url.pathname, data: null }));
    }
    try {
      const reply = await handler(body, { req, url, user: userFromRequest(req) });
      if (reply && reply.binary) {
        res.writeHead(200, { 'Content-Type': reply.type || 'application/octet-stream' });
        return res.end(reply.binary);
      }
      res.writeHead(200, { 'Content-Type': 'application/json' });
      res.end(JSON.stringify(reply));
    } catch (e) {
      console.error(e);
      res.writeHead(500, { 'Content-Type': 'application/json' });
      res.end(JSON.stringify({ success: 0, message: String(e.message || e), data: null }));
    }
  });
}

const servers = {};
const io = {};
for (const [name, port] of Object.entries(PORTS)) {
  servers[name] = makeHttpServer(port);
  if (name !== 'api') io[name] = new Server(servers[name], { cors: { origin: '*' } });
}

const ctx = { data, route, io, PORTS, userFromRequest,
  findUser: token => data.users.find(u => u.token && u.token === token) || null };
for (const area of ['hub', 'casino', 'win', 'ludo', 'rummy', 'teenpatti']) {
  const file = path.join(__dirname, area + '.js');
  if (fs.existsSync(file)) require(file)(ctx);
}

// The scene bundle URL names no port: with GAME_SERVER=http://... it lands on port 80, served with the API's routes.
routes[80] = routes[PORTS.api];
makeHttpServer(80).on('error', e => console.error('bundle port 80: ' + e.message)).listen(80, HOST);

let listening = 0;
for (const [name, port] of Object.entries(PORTS)) {
  servers[name].listen(port, HOST, () => {
    if (++listening === Object.keys(PORTS).length) console.log('server stand-in listening on ' + HOST + ' ports ' + Object.values(PORTS).join(', '));
  });
}
