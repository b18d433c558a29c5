// Stands in for the Teen Patti server: REST under TestSocketIO.myIp (http://cardgame.example:5000: /api/auth/...,
// /getBoots, /api/payment, /api/withdraw, /api/history) and the SocketIO_tp socket at
// GameConstants.teenpatti_socket_url (gameserver.example). Accounts, boots, payments, withdrawals and the lobby's
// tables are kept in memory; one account comes seeded with a history. Replies are the shapes the client reads:
// RegisterData {success, token, data, paymentLink, error}, BetCoin.responcebets {status, message, result}, and
// {success, data} lists read with JSONObject. The payment page takes no payment: a deposit stays pending.
// The socket seats players at tables (public ones by boot, private ones by code) and plays the rounds; the
// events it sends are named after the client's handlers (OnJoinUser, OnRoundStart, OnTurn, OnWinner, showErr...).
'use strict';
const crypto = require('crypto');
const common = require('./common');

const hex = (n) => crypto.randomBytes(n).toString('hex');
const now = () => new Date().toISOString();

// ---- seeded state -------------------------------------------------------------------------
const accounts = [];
function addAccount(fields) {
  const a = Object.assign({ _id: hex(12), name: '', email: '', mobile: '', password: '', deviceId: '', facebookId: '',
    profilePic: '', avtarId: 1, totalGamesPlayed: 0, won: 0, loss: 0, music: 1, sound: 1, vibration: 1, amount: 0,
    token: hex(16), createdAt: now() }, fields);
  accounts.push(a);
  return a;
}
const asha = addAccount({ name: 'Asha', email: 'asha@example.com', mobile: '9876543210', password: 'asha1234', avtarId: 2,
  totalGamesPlayed: 12, won: 7, loss: 5, amount: 2500 });

const payments = [
  { _id: hex(12), user: asha._id, amount: 500, orderId: 'order_1001', status: 'success', createdAt: '2024-05-01T10:00:00.000Z' },
];
const withdraws = [
  { _id: hex(12), user: asha._id, amount: 300, status: 'pending', createdAt: '2024-05-03T09:30:00.000Z' },
  { _id: hex(12), user: asha._id, amount: 200, status: 'cancel', createdAt: '2024-05-02T18:15:00.000Z' },
];
const history = [
  { _id: hex(12), user: asha._id, roomPrice: 5, amount: 40, result: 'won', createdAt: '2024-05-01T11:00:00.000Z' },
];

// Boots by game type (bm_gametype: 1 Normal, 2 AK47, 3 Muflis, 4 Joker).
const boots = [];
for (const [type, amounts] of [[1, [1, 5, 10, 50, 100]], [2, [5, 10, 50]], [3, [10, 50]], [4, [1, 10, 100]]]) {
  for (const amt of amounts) {
    boots.push({ bm_id: boots.length + 1, bm_amount: amt, bm_maxpot: amt * 1024, bm_startbuyin: amt * 10, bm_maxchal: amt * 128, bm_gametype: type });
  }
}

const rooms = [];

// ---- helpers ------------------------------------------------------------------------------
function profile(a) {
  const { password, token, facebookId, ...data } = a;
  return data;
}
const signedIn = (res, a) => res.json({ success: true, token: a.token, data: profile(a) });
const failed = (res, error, status = 200) => res.json({ success: false, error }, status);

function bearer(value) {
  const m = /^Bearer\s+(.+)$/i.exec(value || '');
  return m ? accounts.find((a) => a.token === m[1].trim()) : undefined;
}

// A route for a signed-in account: 401 without a token the server gave.
const authed = (handler) => (req, res) => {
  const a = bearer(req.headers.authorization);
  if (!a) return failed(res, 'Not authorized to access this route', 401);
  return handler(req, res, a);
};

const ofUser = (list, a) => list.filter((x) => x.user === a._id).sort((x, y) => y.createdAt.localeCompare(x.createdAt));

// ---- the table ----------------------------------------------------------------------------
// A room seats up to five players at one boot; players: uid -> { uid, name, avtarId, seatNo, socket, bot,
// cards, seen, packed, turns }. A lone player gets two bots after a short wait, so one run can play; a
// round is dealt once two or more are seated. Cards are 1..52: (n - 1) % 13 is the rank from 2 to ace,
// Math.floor((n - 1) / 13) the suit. Events are named after the client's handlers.
const SEATS = 5, WAIT = 1500, THINK = 800, NEXT = 5000;
const BOTS = ['Meera', 'Arjun'];
const HANDS = ['High Card', 'Pair', 'Colour', 'Sequence', 'Pure Sequence', 'Trail'];

function activeUsers(io) {
  return [...io.sockets.sockets.values()].map((s) => s.data.account && s.data.account.facebookId).filter(Boolean).join(',');
}

// The player a token names: a Teen Patti account (its token, "Bearer" or not, or its id), else the hub's user id.
function person(token) {
  const t = String(token === undefined ? '' : token).replace(/^Bearer\s+/i, '');
  const a = accounts.find((x) => x.token === t || x._id === t);
  return a ? { uid: a._id, name: a.name, avtarId: a.avtarId || 1 } : { uid: t, name: 'Player ' + t, avtarId: 1 };
}

function newRoom(fields) {
  const room = Object.assign({ id: 'room_' + hex(6), players: {}, round: null, rounds: 0, left: [] }, fields);
  rooms.push(room);
  return room;
}
const seated = (room) => Object.values(room.players).sort((a, b) => a.seatNo - b.seatNo);
const active = (room) => seated(room).filter((p) => p.cards && !p.packed);
const need = (room, p) => room.round.stake * (p.seen ? 2 : 1);

// A hub player (by user id) plays from the common API's account: stakes come off its main wallet, a pot won goes
// to its win wallet.
function pay(p, stake, won = 0) {
  const a = common.user(p.uid);
  if (a) Object.assign(a, { mainWallet: a.mainWallet - stake, winWallet: a.winWallet + won });
}

function seat(room, p) {
  const taken = seated(room).map((x) => x.seatNo);
  p.seatNo = [0, 1, 2, 3, 4].find((s) => !taken.includes(s));
  room.players[p.uid] = p;
}

function sit(io, socket, room, who) {
  leave(io, socket);
  seat(room, Object.assign(who, { socket }));
  socket.data.seat = { room, uid: who.uid };
  socket.join(room.id);
}

// DataManager.OnJoinUser's shape: uid -> { name, avtarId, roomId, seatNo, cards (dealt this round) }.
function emitJoin(io, room) {
  const users = {};
  for (const p of seated(room)) {
    users[p.uid] = { name: p.name, avtarId: p.avtarId, roomId: room.id, seatNo: p.seatNo };
    if (p.cards) users[p.uid].cards = p.cards.length;
  }
  io.to(room.id).emit('OnJoinUser', users);
}

// PrivateTabel.OnPrivateTableJoin's shape: { userId: host, users: { code, users: uid -> { name, avtarId, roomId } } }.
function emitPrivate(io, room) {
  const users = {};
  for (const p of seated(room)) users[p.uid] = { name: p.name, avtarId: p.avtarId, roomId: room.id };
  io.to(room.id).emit('OnPrivateTableJoin', { userId: room.host, users: { code: room.code, users } });
}

function schedule(io, room, wait = WAIT) {
  clearTimeout(room.timer);
  room.timer = setTimeout(() => {
    if (room.closed || room.round) return;
    if (seated(room).length === 1 && !room.code) {
      BOTS.forEach((name, i) => seat(room, { uid: 'bot_' + hex(4), name, avtarId: i + 2, bot: i + 1 }));
    }
    deal(io, room);
  }, wait);
}

function deal(io, room) {
  const list = seated(room);
  if (list.length < 2) return emitJoin(io, room);
  for (const uid of room.left.splice(0)) io.to(room.id).emit('OnDisconnectUserAgain', uid);
  const deck = Array.from({ length: 52 }, (_, i) => i + 1);
  for (let i = deck.length - 1; i > 0; i--) {
    const j = crypto.randomInt(i + 1);
    [deck[i], deck[j]] = [deck[j], deck[i]];
  }
  for (const p of list) Object.assign(p, { cards: deck.splice(0, 3), seen: false, packed: false, turns: 0 });
  for (const p of list) pay(p, room.boot);
  room.round = { stake: room.boot, pot: room.boot * list.length, joker: 2 + crypto.randomInt(13), side: null };
  emitJoin(io, room);
  for (const p of list) if (p.socket) p.socket.emit('OnRoundStart', { boot: room.boot, pot: room.round.pot, cards: p.cards });
  io.to(room.id).emit('ShuffelCardViaServer', Object.fromEntries(list.map((p) => [p.uid, p.seatNo])));
  io.to(room.id).emit('SetBlind');
  turn(io, room, list[room.rounds++ % list.length]);
}

function turn(io, room, p) {
  if (room.closed) return;
  room.round.turn = p.uid;
  io.to(room.id).emit('OnTurn', { userId: p.uid, chalAmount: need(room, p) });
  if (p.bot) setTimeout(() => botPlay(io, room, p), THINK);
}

// The next player in seat order after p (who may have left), or the winner when one is left.
function next(io, room, p) {
  const act = active(room);
  if (act.length === 1) return win(io, room, act[0], false);
  turn(io, room, act.find((x) => x.seatNo > p.seatNo) || act[0]);
}

// Bots see at their first turn, chaal the stake, and the n-th bot packs at its (n + 1)-th turn.
function botPlay(io, room, p) {
  const r = room.round;
  if (room.closed || !r || r.turn !== p.uid || r.side) return;
  p.turns++;
  if (!p.seen) seen(io, room, p);
  if (p.turns === p.bot + 1) return move(io, room, p, { isPack: true });
  move(io, room, p, { chalAmount: need(room, p) });
}

function seen(io, room, p) {
  if (!room.round || !p.cards || p.packed) return;
  p.seen = true;
  io.to(room.id).emit('OnSeen', { userId: p.uid });
  if (p.socket) p.socket.emit('SetChal');
}

// A stake is the player's need (the stake, doubled once seen) or twice that; a raise makes it the stake.
function stake(io, room, p, amount, allowed) {
  if (!allowed || !(amount >= need(room, p) && amount <= 2 * need(room, p))) {
    if (p.socket) p.socket.emit('showErr', 'That move is not allowed now');
    turn(io, room, p);
    return false;
  }
  room.round.pot += amount;
  pay(p, amount);
  room.round.stake = p.seen ? amount / 2 : amount;
  io.to(room.id).emit('OnMove', { userId: p.uid, chalAmount: amount, isPack: false, pot: room.round.pot });
  return true;
}

function pack(io, room, p) {
  p.packed = true;
  io.to(room.id).emit('OnMove', { userId: p.uid, chalAmount: 0, isPack: true, pot: room.round.pot });
}

function move(io, room, p, data) {
  const r = room.round;
  if (!r || r.turn !== p.uid || r.side) return;
  if (data.isPack === true || data.isPack === 'true') {
    pack(io, room, p);
    return next(io, room, p);
  }
  const show = data.isShow === true || data.isShow === 'true';
  const act = active(room);
  if (!stake(io, room, p, Number(data.chalAmount), !show || act.length === 2)) return;
  if (show) return win(io, room, best(room, [act.find((x) => x !== p), p]), true);
  if (r.pot >= room.maxpot) return win(io, room, best(room, act), true);
  next(io, room, p);
}

function sideShow(io, room, p, data) {
  const r = room.round;
  if (!r || r.turn !== p.uid || r.side) return;
  const t = room.players[data.userId1];
  const ok = t && t.cards && !t.packed && t.seen && p.seen && active(room).length > 2;
  if (!stake(io, room, p, Number(data.chalAmount), ok)) return;
  r.side = { from: p.uid, to: t.uid };
  if (t.bot) setTimeout(() => answer(io, room, t, true), THINK);
  else t.socket.emit('OnSideShowRequest', { userId: p.uid, name: p.name });
}

// The asked player's answer: accepted, the weaker hand (the asker's on a tie) packs; both see both hands.
function answer(io, room, t, accept) {
  const r = room.round;
  if (!r || !r.side || r.side.to !== t.uid) return;
  const p = room.players[r.side.from];
  r.side = null;
  if (!p) return next(io, room, t);
  if (!accept) {
    if (p.socket) p.socket.emit('OnSideShowResult', { accepted: false, userId: t.uid, loser: '', cards: {} });
    return next(io, room, p);
  }
  const loser = best(room, [t, p]) === t ? p : t;
  const result = { accepted: true, userId: (loser === p ? t : p).uid, loser: loser.uid, cards: { [p.uid]: p.cards, [t.uid]: t.cards } };
  pack(io, room, loser);
  for (const x of [p, t]) if (x.socket) x.socket.emit('OnSideShowResult', result);
  next(io, room, p);
}

function win(io, room, w, reveal) {
  const r = room.round;
  room.round = null;
  pay(w, 0, r.pot);
  const cards = {};
  if (reveal) for (const p of active(room)) cards[p.uid] = p.cards;
  io.to(room.id).emit('OnWinner', { userId: w.uid, name: w.name, pot: r.pot, hand: reveal ? HANDS[rank(room, w.cards, r)[0]] : '', cards });
  schedule(io, room, NEXT);
}

// ---- hands: trail, pure sequence, sequence, colour, pair, high card ------------------------
// [category, tie-breaks...]: A-K-Q is the top sequence and A-2-3 the next.
function score(cards) {
  const rs = cards.map((c) => c.r).sort((a, b) => b - a);
  const colour = cards.every((c) => c.s === cards[0].s);
  let top = 0;
  if (rs[0] - rs[1] === 1 && rs[1] - rs[2] === 1) top = rs[0] === 14 ? 15 : rs[0];
  else if (rs[0] === 14 && rs[1] === 3 && rs[2] === 2) top = 14;
  if (rs[0] === rs[2]) return [5, rs[0]];
  if (top) return [colour ? 4 : 3, top];
  if (colour) return [2, ...rs];
  if (rs[0] === rs[1]) return [1, rs[0], rs[2]];
  if (rs[1] === rs[2]) return [1, rs[1], rs[0]];
  return [0, ...rs];
}
const cmp = (a, b) => a.reduce((d, x, i) => d || x - b[i], 0);

// The best score of a hand; AK47 makes aces, kings, fours and sevens wild, Joker the round's joker rank.
function rank(room, nums, r) {
  const cards = nums.map((n) => ({ r: (n - 1) % 13 + 2, s: Math.floor((n - 1) / 13) }));
  const wild = room.type === 'ak47' ? [14, 13, 4, 7] : room.type === 'joker' ? [r.joker] : [];
  let bestScore = null;
  const tryAll = (i, hand) => {
    if (i === 3) {
      const s = score(hand);
      if (!bestScore || cmp(s, bestScore) > 0) bestScore = s;
      return;
    }
    if (!wild.includes(hand[i].r)) return tryAll(i + 1, hand);
    for (let n = 0; n < 52; n++) tryAll(i + 1, hand.map((c, j) => (j === i ? { r: n % 13 + 2, s: Math.floor(n / 13) } : c)));
  };
  tryAll(0, cards);
  return bestScore;
}

// The winner among players, the first kept on a tie; in Muflis the lowest hand wins.
function best(room, list) {
  return list.reduce((w, x) => {
    const d = cmp(rank(room, x.cards, room.round), rank(room, w.cards, room.round));
    return (room.type === 'muflis' ? d < 0 : d > 0) ? x : w;
  });
}

// ---- joining and leaving ------------------------------------------------------------------
function join(socket, io, data, type) {
  const boot = boots.find((b) => b.bm_id === Number(data && data.mybootId));
  if (!boot) return socket.emit('showErr', 'This table is not available');
  let room = rooms.find((r) => !r.code && r.bootId === boot.bm_id && r.type === type && seated(r).length < SEATS);
  if (!room) room = newRoom({ bootId: boot.bm_id, boot: boot.bm_amount, maxpot: boot.bm_maxpot, type });
  sit(io, socket, room, person(data.token));
  emitJoin(io, room);
  if (!room.round) schedule(io, room);
}

// A player leaving a room (a new join, leaveRoom or a disconnect): a private room's host closes it.
function leave(io, socket) {
  const s = socket.data.seat;
  if (!s) return;
  socket.data.seat = null;
  socket.leave(s.room.id);
  const room = s.room, p = room.players[s.uid];
  if (!p || p.socket !== socket) return;
  delete room.players[s.uid];
  if (!seated(room).some((x) => !x.bot) || (room.waiting && s.uid === room.host)) {
    room.closed = true;
    clearTimeout(room.timer);
    rooms.splice(rooms.indexOf(room), 1);
    if (room.waiting) io.to(room.id).emit('showErr', 'The host closed the room');
    for (const x of seated(room)) if (x.socket) { x.socket.data.seat = null; x.socket.leave(room.id); }
    return;
  }
  if (room.waiting) return emitPrivate(io, room);
  io.to(room.id).emit('OnDisconnectUser', { data: s.uid });
  const r = room.round;
  if (!r || !p.cards || p.packed) return;
  room.left.push(s.uid);
  if (active(room).length === 1) return win(io, room, active(room)[0], false);
  if (r.turn === s.uid || (r.side && (r.side.from === s.uid || r.side.to === s.uid))) {
    r.side = null;
    next(io, room, p);
  }
}

function at(socket) {
  const s = socket.data.seat;
  return s && !s.room.closed ? { room: s.room, p: s.room.players[s.uid] } : {};
}

module.exports = {
  state: { accounts, boots, payments, withdraws, rooms },
  routes: {
    // Register: name, email, mobile, password, deviceId.
    'POST /api/auth': (req, res) => {
      const b = req.body || {};
      if (!b.name || !b.email || !b.password) return failed(res, 'Please add a name, an email and a password');
      if (String(b.password).length < 6) return failed(res, 'Password must be at least 6 characters');
      if (accounts.some((a) => a.email.toLowerCase() === String(b.email).toLowerCase())) return failed(res, 'Duplicate field value entered');
      signedIn(res, addAccount({ name: b.name, email: b.email, mobile: b.mobile || '', password: b.password, deviceId: b.deviceId || '' }));
    },
    'POST /api/auth/login': (req, res) => {
      const b = req.body || {};
      if (!b.email || !b.password) return failed(res, 'Please provide an email and password');
      const a = accounts.find((x) => x.email.toLowerCase() === String(b.email).toLowerCase());
      if (!a || a.password !== b.password) return failed(res, 'Invalid credentials');
      signedIn(res, a);
    },
    // Facebook sign-in: the account with that facebookId (or email), made on first use.
    'POST /api/auth/facebook': (req, res) => {
      const b = req.body || {};
      if (!b.facebookId) return failed(res, 'Please provide a facebookId');
      let a = accounts.find((x) => x.facebookId === b.facebookId) || (b.email && accounts.find((x) => x.email === b.email));
      if (!a) a = addAccount({ name: b.name || '', email: b.email || '', deviceId: b.deviceId || '' });
      Object.assign(a, { facebookId: b.facebookId, profilePic: b.profilePic || a.profilePic });
      signedIn(res, a);
    },
    'GET /api/auth/me': authed((req, res, a) => res.json({ success: true, data: profile(a) })),
    'PUT /api/auth/updatedetails': authed((req, res, a) => {
      const b = req.body || {};
      if (b.name) a.name = String(b.name);
      for (const k of ['music', 'sound', 'vibration', 'avtarId']) if (b[k] !== undefined && !isNaN(Number(b[k]))) a[k] = Number(b[k]);
      res.json({ success: true, data: profile(a) });
    }),
    'PUT /api/auth/updatepassword': authed((req, res, a) => {
      const b = req.body || {};
      if (a.password !== b.currentPassword) return failed(res, 'Password is incorrect', 401);
      if (!b.newPassword || String(b.newPassword).length < 6) return failed(res, 'Password must be at least 6 characters', 400);
      a.password = String(b.newPassword);
      signedIn(res, a);
    }),
    'POST /getBoots': (req, res) => res.json({ status: true, message: 'Boot list', result: boots }),
    // A deposit order: stays pending, since the payment page takes no payment.
    'POST /api/payment': authed((req, res, a) => {
      const amount = Number((req.body || {}).amount);
      if (!(amount > 0)) return failed(res, 'Please add an amount');
      const p = { _id: hex(12), user: a._id, amount, orderId: 'order_' + hex(4), status: 'pending', createdAt: now() };
      payments.push(p);
      res.json({ success: true, paymentLink: req.origin + '/api/payment?amount=' + amount + '&id=' + a._id + '&order=' + p.orderId, data: p });
    }),
    'GET /api/payment': (req, res) => res.send('<p>Payment page stand-in: no payment is taken; the order stays pending.</p>', 'text/html'),
    'GET /api/payment/view': authed((req, res, a) => res.json({ success: true, data: ofUser(payments, a) })),
    'GET /api/withdraw': authed((req, res, a) => res.json({ success: true, data: ofUser(withdraws, a) })),
    'GET /api/history': authed((req, res, a) => res.json({ success: true, userHistory: ofUser(history, a) })),
  },
  socket(socket, io) {
    socket.on('join', (data) => join(socket, io, data, 'normal'));
    socket.on('joinVariation', (data) => join(socket, io, data, String(data && data.v_type)));
    for (const v of ['', 'Variation']) {
      socket.on('seen' + v, () => { const { room, p } = at(socket); if (p) seen(io, room, p); });
      socket.on('move' + v, (data) => { const { room, p } = at(socket); if (p) move(io, room, p, data || {}); });
      socket.on('sideShow' + v, (data) => { const { room, p } = at(socket); if (p) sideShow(io, room, p, data || {}); });
    }
    socket.on('sideShowAnswer', (data) => {
      const { room, p } = at(socket);
      if (p) answer(io, room, p, !!(data && (data.accept === true || data.accept === 'true')));
    });
    // A tip (the table theme) and a dealer (ladies) are paid for on the client; the room keeps them.
    socket.on('tip', (data) => { const { room } = at(socket); if (room) room.tips = (room.tips || 0) + (Number(data && data.amount) || 0); });
    socket.on('ladies', (data) => { const { room } = at(socket); if (room) room.dealer = String(data && data.ladies); });
    socket.on('chatemit', (data) => {
      const { room, p } = at(socket);
      if (p) io.to(room.id).emit('OnChat', { userId: p.uid, Message: String(data && data.Message) });
    });
    socket.on('inviteFriend', (data) => {
      const who = person(data && data.token);
      let code;
      do code = String(100000 + crypto.randomInt(900000)); while (rooms.some((r) => r.code === code));
      const boot = Number(data && data.roomPrice) || 1;
      const room = newRoom({ code, host: who.uid, waiting: true, boot, maxpot: boot * 1024, type: 'normal' });
      sit(io, socket, room, who);
      socket.emit('OnPrivateRoomCreate', { code, liveRooms: { users: { [who.uid]: { roomId: room.id } } } });
    });
    socket.on('joinFriend', (data) => {
      const room = rooms.find((r) => r.code && r.code === String(data && data.code).trim());
      if (!room || !room.waiting) return socket.emit('showErr', 'Invalid Room Code');
      if (seated(room).length >= SEATS) return socket.emit('showErr', 'This room is full');
      sit(io, socket, room, person(data.token));
      emitPrivate(io, room);
    });
    socket.on('leaveRoom', () => leave(io, socket));
    socket.on('playPrivateTable', (data) => {
      const { room } = at(socket);
      if (!room || !room.waiting || person(data && data.token).uid !== room.host) return socket.emit('showErr', 'Only the host can start this table');
      if (seated(room).length < 2) return socket.emit('showErr', 'Invite a friend to play');
      room.waiting = false;
      emitJoin(io, room);
      schedule(io, room);
    });
    // An invitation reaches the friend's signed-in screen as a message with the room code.
    socket.on('invitePrivateTable', (data) => {
      const b = data || {};
      const friend = [...io.sockets.sockets.values()].find((s) => s.data.account && s.data.account.facebookId === String(b.facebookId));
      if (!friend) return socket.emit('showErr', 'Your friend is not online');
      friend.emit('showErr', b.name + ' invites you to a private table of ' + b.roomPrice + ': room code ' + b.roomId);
    });
    socket.on('addFriendsList', (data) => {
      socket.data.account = bearer(data && data.token);
      io.emit('SetActiveUsers', activeUsers(io));
    });
    socket.on('disconnect', () => {
      leave(io, socket);
      if (socket.data.account) io.emit('SetActiveUsers', activeUsers(io));
    });
  },
};
