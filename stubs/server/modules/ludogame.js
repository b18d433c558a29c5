// Stands in for Ludo's game server: the socket.io server Ludo.SocketController plays on (ludo-server.example,
// 203.0.113.10:3003 in tournament mode) and Ludo.CheckPreviousGameStatus asks (game-server.example), the room
// list PlayerSelectionScript and PlayWithFriendsModeManager read (getRoomDetails on Ludo's API), and the
// progress the root GlobalGameManager sends to the hub's API (updateplayerProgress, kept on the Ludo account).
//
// Tables live in memory. A table seats the players of one room (same roomId, player count and mode), counts
// down (startRoundWaiting) while it fills, then plays: playerObject names the turn and the tokens, a turn
// is timed (rollDiceTimer; a timed-out turn costs a life, no life left is a leave), dice (diceRoll ->
// diceResult) and moves (moveToken -> moveTokenResult) are relayed to the other seats and played out here by
// the client's own rules, so the positions it sends back agree with every board. Private tables are found by
// their code; entry fees are taken from the Ludo accounts (ludo.js) at the start and the pot paid to the winner.
'use strict';
const ludo = require('./ludo');

const TURN_SECONDS = 20;
const SEARCH_SECONDS = 30;
const LIVES = 3;
const SAFE = [1, 9, 14, 22, 27, 35, 40, 48];

const rooms = [];
for (const players of [2, 3, 4]) {
  for (const mode of ['Classic', 'Quick']) {
    for (const [title, fee] of [['Bronze', 10], ['Silver', 50], ['Gold', 100]]) {
      rooms.push({ roomId: String(rooms.length + 1), roomTitle: title, entryFee: fee, commision: 10, players, mode, isPrivate: 'No' });
    }
  }
}
rooms.push({ roomId: String(rooms.length + 1), roomTitle: 'Friends', entryFee: 0, commision: 5, players: 4, mode: 'Classic', isPrivate: 'Yes' });

const tables = new Map(); // tableId -> table
const live = new Map(); // socket id -> socket, on every port
let nextTable = 1001;

const account = (userId) => ludo.state.accounts.find((a) => String(a.userId) === String(userId));
const ofTable = (d, socket) => tables.get(String((d && d.tableId) || socket.data.tableId));
const seatIn = (t, userId) => t && t.seats.find((s) => s.userId === String(userId));
const send = (t, event, data, except) => t.seats.forEach((s) => s.socket && s.socket !== except && s.socket.emit(event, data));
const later = (t, ms, fn) => setTimeout(() => { if (!t.over) fn(); }, ms);

function players(t) {
  return t.seats.map((s, i) => ({
    userId: s.userId, userName: s.userName, image: s.image, totalLifes: s.lives, isStart: t.started, tableId: t.id,
    isturn: t.started && !t.over && i === t.turn, isWin: s.won, randomBooster: 0, choiseBooster: 0, status: s.status,
    isOneKill: s.isOneKill ? 1 : 0, fourToken: s.tokens.map((k, j) => ({ tokenIndex: j, position: k.pos })),
  }));
}

// ---- the rules, as TokenScript plays them --------------------------------------------------
function movable(t, k, dice) {
  if (dice === 6) return (t.quick && k.onQuick && k.pos <= 52) || k.pos <= 51;
  return k.pos !== 0 && k.pos + dice <= 57;
}

// Steps a token; Quick mode keeps it on the 52-square loop until its player has killed once.
function advance(t, s, k, dice) {
  const steps = k.pos === 0 ? 1 : dice;
  const still = t.quick && !s.isOneKill;
  const len = t.quick && ((k.pos === 52 && k.onQuick) || still) ? 52 : 57;
  for (let i = 0; i < steps; i++) {
    if (t.quick && k.pos === len && k.onQuick) k.pos = 0;
    if (k.pos < len) k.pos++;
    if (t.quick) k.onQuick = still;
  }
  return steps;
}

// The square on the shared track: seats sit 13 squares apart (26 with two players); -1 in the yard and home lane.
function square(t, seat, pos) {
  return pos === 0 || pos > 51 ? -1 : ((pos - 1 + (t.players === 2 ? 26 : 13) * seat) % 52) + 1;
}

// ---- tables ----------------------------------------------------------------------------------
function seat(t, userId, socket) {
  const a = account(userId);
  const s = { userId, userName: a ? a.name : 'Player ' + userId, image: (a && a.fbimgPath) || '', socket, lives: LIVES,
    tokens: [0, 1, 2, 3].map(() => ({ pos: 0, onQuick: false })), status: 'Active', isOneKill: false, won: false };
  t.seats.push(s);
  socket.data.tableId = t.id;
  socket.data.userId = userId;
  if (t.seats.length >= t.players) start(t);
  else send(t, 'playerObject', players(t));
}

function countdown(t) {
  let left = t.wait;
  send(t, 'startRoundWaiting', left);
  t.countdown = setInterval(() => {
    left--;
    send(t, 'startRoundWaiting', Math.max(left, 0));
    if (left <= 0) {
      clearInterval(t.countdown);
      tables.delete(t.id);
    }
  }, 1000);
}

function start(t) {
  clearInterval(t.countdown);
  t.started = true;
  t.turn = 0;
  for (const s of t.seats) {
    const a = t.tournament ? null : account(s.userId);
    if (!a) continue;
    const fromMain = Math.min(a.mainWallet, t.entry);
    a.mainWallet -= fromMain;
    a.winWallet -= t.entry - fromMain;
  }
  send(t, 'playerObject', players(t));
  timeTurn(t);
}

function timeTurn(t) {
  clearInterval(t.timer);
  let left = TURN_SECONDS;
  send(t, 'rollDiceTimer', left);
  t.timer = setInterval(() => {
    left--;
    send(t, 'rollDiceTimer', Math.max(left, 0));
    if (left > 0) return;
    const s = t.seats[t.turn];
    s.lives--;
    if (s.lives <= 0) s.status = 'Left';
    next(t, false);
  }, 1000);
}

function next(t, again) {
  clearInterval(t.timer);
  const active = t.seats.filter((s) => s.status === 'Active');
  if (active.length <= 1) return finish(t, active[0]);
  if (!again || t.seats[t.turn].status !== 'Active') {
    do t.turn = (t.turn + 1) % t.seats.length; while (t.seats[t.turn].status !== 'Active');
  }
  t.dice = 0;
  send(t, 'playerObject', players(t));
  timeTurn(t);
}

function finish(t, winner) {
  clearInterval(t.timer);
  if (winner) {
    winner.won = true;
    const a = t.tournament ? null : account(winner.userId);
    if (a) a.winWallet += t.entry * t.players * (1 - t.commission / 100);
  }
  send(t, 'playerObject', players(t));
  t.over = true;
  tables.delete(t.id);
}

function leave(t, s) {
  if (!t.started) {
    t.seats.splice(t.seats.indexOf(s), 1);
    if (t.seats.length) send(t, 'playerObject', players(t));
    else if (!t.private) {
      clearInterval(t.countdown);
      tables.delete(t.id);
    }
  } else if (!t.over && s.status === 'Active') {
    s.status = 'Left';
    if (t.seats[t.turn] === s || t.seats.filter((x) => x.status === 'Active').length <= 1) next(t, false);
    else send(t, 'playerObject', players(t));
  }
}

function join(socket, d, tournament) {
  const userId = String(d.userId);
  const count = Number(d.players) || 2;
  const quick = /quick/i.test(d.gameMode);
  const key = [tournament ? 'T' : 'R', d.roomId, count, quick, tournament ? d.currentRound : ''].join('|');
  let t = [...tables.values()].find((x) => x.key === key && !x.started && x.seats.length < x.players && !seatIn(x, userId));
  if (!t) {
    const room = rooms.find((r) => r.roomId === String(d.roomId));
    t = { id: String(nextTable++), key, roomId: String(d.roomId), players: count, quick, entry: Number(d.value) || 0,
      commission: room ? room.commision : 10, tournament, wait: tournament ? Math.floor(Number(d.remainingTable)) || SEARCH_SECONDS : SEARCH_SECONDS,
      seats: [], started: false, turn: 0, dice: 0 };
    tables.set(t.id, t);
    countdown(t);
  }
  if (tournament) socket.emit('sessionMessage', { message: 'Success' });
  seat(t, userId, socket);
}

function roomDetails(t) {
  return { success: '1', roomId: t.roomId, betValue: String(t.entry), players: t.players, gameMode: t.quick ? 'Quick' : 'Classic', tableId: t.id };
}

// ---- socket events, in the order a match needs them ------------------------------------------
function socketHandlers(socket) {
  live.set(socket.id, socket);
  socket.on('connnectsenduserid', (d) => { if (d && d.userId) socket.data.userId = String(d.userId); });
  socket.on('onlinePlayerCount', () => {
    const online = new Set([...live.values()].map((x) => x.data.userId).filter(Boolean)).size;
    const private_ = [...tables.values()].filter((t) => t.private).reduce((n, t) => n + t.seats.length, 0);
    socket.emit('onlinePlayerCount', { online, private: private_ });
  });

  socket.on('joinRoom', (d) => join(socket, d || {}, false));
  socket.on('joinTournament', (d) => join(socket, d || {}, true));

  socket.on('createPrivateRoom', (d) => {
    const room = rooms.find((r) => r.isPrivate === 'Yes') || {};
    const t = { id: String(nextTable++), private: true, roomId: String(d.roomId || room.roomId), players: Number(d.players) || 2,
      quick: /quick/i.test(d.gameMode), entry: Number(d.betValue) || 0, commission: Number(room.commision) || 0, seats: [], started: false, turn: 0, dice: 0 };
    tables.set(t.id, t);
    socket.emit('getPrivateRoomDetails', roomDetails(t));
  });
  socket.on('getPrivateRoomDetails', (d) => {
    const t = tables.get(String(d && d.tableId));
    socket.emit('getPrivateRoomDetails', t && t.private && !t.started ? roomDetails(t) : { success: '0', message: 'Room not found' });
  });
  socket.on('joinPrivateRoom', (d) => {
    const t = tables.get(String(d && d.tableId));
    if (t && t.private && !t.started && !seatIn(t, d.userId)) seat(t, String(d.userId), socket);
  });
  socket.on('getPendingMatches', (d) => {
    const list = [...tables.values()].filter((t) => t.private && !t.started && t.seats.length && !seatIn(t, d && d.userId)).map((t) => {
      const seated = t.seats.map((s) => ({ userName: s.userName, image: s.image, userId: Number(s.userId), socketId: s.socket ? s.socket.id : '' }));
      return { tableId: Number(t.id), roomId: Number(t.roomId), matchPlayers: t.players, adminCommision: t.commission, matchValue: t.entry, players1: seated, players: seated };
    });
    socket.emit('getPendingMatches', list);
  });
  socket.on('sendJoinRequest', (d) => {
    const to = live.get(d && d.receiverSocketId);
    if (to) to.emit('receiveJoinRequest', { tableIdTOJoin: d.tableIdTOJoin, senderUserName: d.senderUserName, senderSocketId: d.senderSocketId });
  });
  socket.on('approveJoinRequest', (d) => {
    const to = live.get(d && d.senderSocketId);
    if (to) to.emit('approveJoinRequest', { tableId: String(d.tableIdTOJoin) });
  });

  socket.on('diceRoll', (d) => {
    const t = ofTable(d, socket);
    const s = seatIn(t, (d && d.userId) || socket.data.userId);
    const dice = Number(d && d.diceNumber);
    if (!s || !t.started || t.over || t.seats[t.turn] !== s || t.dice || !(dice >= 1 && dice <= 6)) return;
    t.dice = dice;
    send(t, 'diceResult', { userId: s.userId, diceNumber: dice });
    if (!s.tokens.some((k) => movable(t, k, dice))) {
      clearInterval(t.timer);
      later(t, 1000, () => next(t, false));
    }
  });
  socket.on('moveToken', (d) => {
    const t = ofTable(d, socket);
    const s = seatIn(t, (d && d.userId) || socket.data.userId);
    if (!s || !t.started || t.over || t.seats[t.turn] !== s || t.dice <= 0) return;
    const index = Number(d.tokenIndex);
    const k = s.tokens[index];
    if (!k || !movable(t, k, t.dice)) return;
    const dice = t.dice;
    t.dice = -1;
    clearInterval(t.timer);
    send(t, 'moveTokenResult', { userId: s.userId, tokenIndex: index, diceNum: dice });
    const steps = advance(t, s, k, dice);
    let again = dice === 6 || k.pos >= 57;
    const at = square(t, t.seats.indexOf(s), k.pos);
    if (k.pos < 52 && !SAFE.includes(k.pos)) {
      t.seats.forEach((o, i) => o !== s && o.tokens.forEach((x) => {
        if (square(t, i, x.pos) === at) {
          x.pos = 0;
          again = true;
          if (t.quick) s.isOneKill = true;
        }
      }));
    }
    later(t, 500 + 160 * steps, () => (s.tokens.every((x) => x.pos >= 57) ? finish(t, s) : next(t, again)));
  });

  socket.on('sendMessage', (d) => {
    const t = ofTable(d, socket);
    if (t) send(t, 'sendMessage', { from: d.from, to: d.to, title: d.title, desc: d.desc }, socket);
  });

  socket.on('userReconnect', (d) => {
    const t = tables.get(String(d && d.tableId));
    const s = t && t.started && !t.over ? seatIn(t, d.userId) : null;
    if (!s || s.status !== 'Active') return socket.emit('userReconnectMsg', { message: 'Previous match not found' });
    s.socket = socket;
    socket.data.tableId = t.id;
    socket.data.userId = s.userId;
    socket.emit('userReconnectMsg', { message: 'Reconnect Success' });
    socket.emit('playerObject', players(t));
  });
  socket.on('leftFromTable', () => {
    const t = tables.get(socket.data.tableId);
    const s = seatIn(t, socket.data.userId);
    socket.data.tableId = null;
    if (s) leave(t, s);
  });
  socket.on('disconnect', () => {
    live.delete(socket.id);
    const t = tables.get(socket.data.tableId);
    const s = seatIn(t, socket.data.userId);
    if (s && s.socket === socket) {
      s.socket = null;
      if (!t.started) leave(t, s);
    }
  });
}

module.exports = {
  state: { rooms, tables },
  routes: {
    'POST /getRoomDetails': (req, res) => res.json({ status: true, result: rooms }),
    'POST /updateplayerProgress': (req, res) => {
      const a = account(req.body.userId);
      if (!a) return res.json({ success: 0, message: 'Data not found' });
      a.playerProgress = typeof req.body.playerProgress === 'string' ? req.body.playerProgress : JSON.stringify(req.body.playerProgress);
      res.json({ success: 1, message: 'Progress updated' });
    },
  },
  socket: socketHandlers,
};
