// Stands in for what the three betting games' socket.io servers (andarbahar.js, dragontiger.js, updown7.js)
// have in common: tables of up to seven players, each user's wallet (kept in memory, one a user, shared by the
// three games) and the round the controllers' handlers expect, in this order: playerObject (the players
// list), waitingCountdown N..0 (placingBet is taken while it runs and echoed to the table as currentBet), the
// game's own result events, one updateWinning a bettor, resetData, then the last results.
// joinRoom seats a user (a user sits once: a second join moves the seat to the new socket), userReconnect
// seats him again at his table, leftFromTable frees the seat and tells the table (leaveUser); a dropped
// socket keeps its seat until the next round starts.
'use strict';
const { user } = require('./common');

const COUNTDOWN = 8;     // seconds of betting
const SEATS = 7;         // the player and six opponents
const PAUSE = 2000;      // ms after resetData before the next round
const HISTORY = 20;      // results a table remembers (new tables start with 12 earlier ones)
const wallets = new Map();

const sleep = (ms) => new Promise((resolve) => setTimeout(resolve, ms));
const random = (n) => Math.floor(Math.random() * n);
/** A shuffled deck of card indexes 1..52; a card's rank is 1 (ace) to 13 (king). */
const deck = () => { const d = Array.from({ length: 52 }, (_, i) => i + 1); for (let i = d.length - 1; i > 0; i--) { const j = random(i + 1); [d[i], d[j]] = [d[j], d[i]]; } return d; };
const rank = (card) => (card - 1) % 13 + 1;

// A user's wallet: the common API's account of that user id, else one kept here.
function wallet(userId) {
  const account = user(userId);
  if (account) return account;
  if (!wallets.has(userId)) wallets.set(userId, { mainWallet: 1000, winWallet: 0 });
  return wallets.get(userId);
}

/**
 * A game's server module. game.prefix: its tables' ids; game.odds: bet type -> what a bet of 1 returns when that type wins;
 * game.deal(): one round's result { type, steps: [[event, data], ...], entry }, entry being its history record;
 * game.step: ms between steps; game.last(history): the [event, data] pairs of the last results.
 */
function server(game) {
  const tables = [];
  let count = 0;

  function table(io) {
    const t = { id: game.prefix + '-' + (++count), io, players: [], bets: [], open: false, round: 0, history: [] };
    for (let i = 0; i < 12; i++) t.history.push(game.deal());
    tables.push(t);
    return t;
  }
  const emit = (t, event, data) => (data === undefined ? t.io.to(t.id).emit(event) : t.io.to(t.id).emit(event, data));
  const seated = (socket) => tables.map((t) => ({ t, p: t.players.find((p) => p.socket === socket) })).find((x) => x.p);
  const connected = (t) => t.players.some((p) => p.socket);

  function sendPlayers(t) {
    emit(t, 'playerObject', t.players.map((p) => ({ tableId: t.id, userId: p.userId, profilePic: '', userName: 'Player ' + p.userId,
      mainWallet: wallet(p.userId).mainWallet, winWallet: wallet(p.userId).winWallet })));
  }

  // Rounds follow each other while someone is connected; a round with bets on it plays to its end; a player
  // joining an abandoned table without bets starts afresh.
  async function run(t) {
    const round = ++t.round, live = () => t.round === round && (connected(t) || t.bets.length > 0);
    while (live()) {
      t.players = t.players.filter((p) => p.socket);
      sendPlayers(t);
      for (let n = COUNTDOWN; n >= 0 && live(); n--) {
        t.open = n > 0;
        emit(t, 'waitingCountdown', n);
        if (n > 0) await sleep(1000);
      }
      const result = game.deal();
      for (const [event, data] of result.steps) {
        if (!live()) return;
        emit(t, event, data);
        await sleep(game.step);
      }
      await sleep(1000);
      if (!live()) return;
      for (const userId of new Set(t.bets.map((b) => b.userId))) {
        const winAmt = t.bets.filter((b) => b.userId === userId && b.type === result.type).reduce((sum, b) => sum + b.amount * game.odds[b.type], 0);
        wallet(userId).winWallet += winAmt;
        emit(t, 'updateWinning', { userId, winAmt });
      }
      t.bets = [];
      emit(t, 'resetData');
      t.history = t.history.concat([result]).slice(-HISTORY);
      for (const [event, data] of game.last(t.history)) emit(t, event, data);
      await sleep(PAUSE);
    }
  }

  function join(socket, io, userId, tableId) {
    let t = tables.find((x) => x.players.some((p) => p.userId === userId)), idle;
    if (t) {
      idle = !connected(t);
      const p = t.players.find((x) => x.userId === userId);
      if (p.socket && p.socket !== socket) p.socket.disconnect(true);
      p.socket = socket;
    } else {
      t = tables.find((x) => x.id === tableId && x.players.length < SEATS) || tables.find((x) => x.players.length < SEATS) || table(io);
      idle = !connected(t);
      t.players.push({ userId, socket });
    }
    socket.join(t.id);
    sendPlayers(t);
    if (idle && !t.bets.length) run(t);
  }

  function leave(socket) {
    const s = seated(socket);
    if (!s) return;
    s.t.players.splice(s.t.players.indexOf(s.p), 1);
    socket.leave(s.t.id);
    emit(s.t, 'leaveUser', { userId: s.p.userId });
    if (s.t.players.length) sendPlayers(s.t);
  }

  function bet(socket, data) {
    const s = seated(socket);
    const amount = Number(data.betamt), type = Number(data.bettype), w = s && wallet(s.p.userId);
    if (!s || !s.t.open || !(amount > 0) || !game.odds[type] || amount > w.mainWallet + w.winWallet) return;
    w.mainWallet -= amount;
    s.t.bets.push({ userId: s.p.userId, amount, type });
    emit(s.t, 'currentBet', { userId: s.p.userId, betAmt: amount, type });
  }

  return {
    routes: {},
    socket(socket, io) {
      socket.on('joinRoom', (data) => join(socket, io, Number(data.userId)));
      socket.on('userReconnect', (data) => join(socket, io, Number(data.userId), data.tableId));
      socket.on('placingBet', (data) => bet(socket, data));
      socket.on('leftFromTable', () => leave(socket));
      socket.on('disconnect', () => { const s = seated(socket); if (s) s.p.socket = null; });
    },
  };
}

module.exports = { server, deck, rank, random };
