// Stands in for the card game's (Rummy) socket server: GameConstants.Rummy_socket_url
// (https://rummy.gameserver.example, SocketController) and the socket.io endpoint of
// https://node.cardgame.example (CheckPreviousGameStatus: userReconnect -> userReconnectMsg). Both ports load
// this module; there is one state for both (one table list, one seat per user). No routes.
//
// The protocol is the one SocketController / InGameManager implement (event names, directions, JSON shapes):
//   joinRoom -> a seat at a waiting table of the same room (roomId, players, gameType, gameOrpoint, value);
//     waitingCountdown N each second, playerObject (isStart false) whenever seats change; at 0 the free
//     seats get bots (server-side players) -> playerObject, tosData (cut for seat: the seats are then ordered
//     by the cut, highest first, and the first seat starts; the last seat is the dealer) -> the deal:
//     playerObject (isStart true, 13 cards each), jocker (the wild joker), remainingCardsAndTurn
//     (cardEvent false). One deck and one printed joker for 2 seats, two decks and two printed jokers for more.
//   A turn: cardDropTimeCount N each second; getCard -> remainingCardsAndTurn "get"; dropCard -> playerObject
//     + remainingCardsAndTurn "drop" (the next seat). A human whose time runs out is played for: the card they
//     drew is discarded (or one is drawn from the stock and discarded). Bots draw and discard by the client's
//     own offline AI rules (AIBrainScript, ported below), and show when their hand is valid or, to end games,
//     after a set number of their turns (GAMES_RUMMY_BOT_SHOW), with a valid hand the server gives them.
//   showCards -> showCardTime N to the shower; their sendShowCards decides: a wrong show (result "wrongShow"
//     or points > 0) costs 80 and the game goes on without them; a valid show -> showCardTime N to the table,
//     sendShowCards from every other seat still in the round, getBotPoints {userId, cards, isWinnerBot,
//     reserverBotWrongCards} to one human for each bot (reply {userId, tableId, senderId, point, reservePoint})
//     -> tableResults + nextRoundTime N (Pool, Best-of) or gameOverTime N (Points; end of the game) every
//     second, winnerMsg, reMatchDetails at game over. Points: winner 0, others what their client sends (0-80),
//     wrong show 80, left 80, drop 20 before the player's first draw and 40 after (the client sends its hand
//     points for a drop, not a drop penalty), a bot what getBotPoints answers (the server's own count of the
//     same groups if no answer comes). Pool: out at gameOrPoint (101/201) or more; Best-of: gameOrPoint deals.
//   dropRound, sendMessage (sent back to every human at the table), oldMatchResult, getDiscardDetails,
//   userReconnect -> userReconnectMsg {success, message} and playerObject, jocker, remainingCardsAndTurn,
//   leftFromTable. The same user joining (joinRoom / userReconnect) from another socket takes the seat over;
//   the old socket, if still connected, gets forceLeft. joinRoom of a user seated at a running table of the
//   same room re-sends the table (playerObject isStart true, jocker, remainingCardsAndTurn).
//
// Durations, in game seconds (one game second = 1000 / GAMES_SERVER_SPEED ms; every count below is sent as is,
// only the pace changes):
//   waiting for players 15 (waitingCountdown 15..0) | seats -> toss 1 | toss animation 10 | deal animation 12 (the client deals
//   13 cards a seat 0.05 s apart, then turns up the open card and the joker: about 7 s at six seats; a turn that
//   comes sooner lands in that animation)
//   turn 45 (cardDropTimeCount 45..0; the client's timer bar assumes 45) | bot: draw after 1-3, discard 1-2 later
//   show by the shower 30 (showCardTime 30..0; the client submits by itself at 5) | everyone's cards 30
//   results 10 (nextRoundTime / gameOverTime 10..0) | next deal 2 after that | rematch 3 after game over
//   a table with no connected human is closed after 60.
// Environment:
//   GAMES_SERVER_SPEED   pace multiplier (default 1; e.g. 20 makes a 45-second turn last 2.25 s)
//   GAMES_RUMMY_BOT_SHOW "off" (bots show only with a hand that is really valid) or "min-max" / "n": a bot
//                        shows with a valid hand after that many of its own turns (default 8-15)
//   GAMES_RUMMY_BOTS     "off": no bots; waiting ends with an empty playerObject (the client's time-out path)
//   GAMES_RUMMY_SEED     an integer: deals, cuts, bots' names and choices repeat from run to run
'use strict';

// ---- configuration ------------------------------------------------------------------------
const SPEED = (() => { const v = Number(process.env.GAMES_SERVER_SPEED); return v > 0 ? v : 1; })();
const SEC = 1000 / SPEED;
const TIME = {
  WAIT: 15, TOSS_AFTER_SEATS: 1, TOSS: 10, DEAL: 12, TURN: 45, BOT_DRAW: [1, 3], BOT_DISCARD: [1, 2],
  DECLARE: 30, SHOW: 30, RESULT: 10, NEXT_DEAL: 2, REMATCH: 3, ABANDON: 60,
};
const MAX_POINTS = 80, WRONG_SHOW_POINTS = 80, LEFT_POINTS = 80, FIRST_DROP = 20, MIDDLE_DROP = 40;
const BOTS_ON = !/^(0|off|false|no)$/i.test(process.env.GAMES_RUMMY_BOTS || '');
const BOT_SHOW = (() => {
  const v = (process.env.GAMES_RUMMY_BOT_SHOW || '').trim();
  if (/^(0|off|false|no|never)$/i.test(v)) return null;
  const m = /^(\d+)(?:\s*-\s*(\d+))?$/.exec(v);
  if (!m) return [8, 15];
  const a = Number(m[1]), b = m[2] ? Number(m[2]) : a;
  return [Math.max(1, Math.min(a, b)), Math.max(1, a, b)];
})();
const random = (() => {
  const seed = process.env.GAMES_RUMMY_SEED;
  if (seed === undefined || seed === '' || !Number.isFinite(Number(seed))) return Math.random;
  let a = Number(seed) >>> 0; // mulberry32
  return () => { a = (a + 0x6d2b79f5) >>> 0; let t = a; t = Math.imul(t ^ (t >>> 15), t | 1); t ^= t + Math.imul(t ^ (t >>> 7), t | 61); return ((t ^ (t >>> 14)) >>> 0) / 4294967296; };
})();
const randInt = (a, b) => a + Math.floor(random() * (b - a + 1));
const between = (range) => range[0] + random() * (range[1] - range[0]);
function shuffle(list) { for (let i = list.length - 1; i > 0; i--) { const j = Math.floor(random() * (i + 1)); [list[i], list[j]] = [list[j], list[i]]; } return list; }
const log = (...parts) => console.log('rummy', ...parts);
const top = (list) => (list.length ? list[list.length - 1] : null);

const BOT_NAMES = ['Aarav', 'Vivaan', 'Aditya', 'Vihaan', 'Arjun', 'Sai', 'Reyansh', 'Krishna', 'Ishaan', 'Rohan', 'Ananya',
  'Diya', 'Saanvi', 'Aadhya', 'Kavya', 'Priya', 'Meera', 'Neha', 'Rahul', 'Karan', 'Pooja', 'Sneha', 'Vikram', 'Nikhil'];

// ---- cards --------------------------------------------------------------------------------
// A card as the client reads it: {cardId, cardIndex, cardTitle "1" (ace), "2".."13" or "JOKER", cardType "1".."4"
// (club, diamond, heart, spade: CardIcon + 1) or "Joker", cardValue (its points)}.
// num(): the client's CardNumber (TWO = 0 .. KING = 11, ACE = 12, JOKER = 13); suit(): CardIcon (JOKER = 4).
const num = (c) => { if (c.cardTitle === 'JOKER') return 13; const t = Number(c.cardTitle); return t === 1 ? 12 : t - 2; };
const suit = (c) => (c.cardTitle === 'JOKER' ? 4 : Number(c.cardType) - 1);
const cardPoint = (n) => (n === 13 ? 0 : n >= 9 ? 10 : n + 2); // AIBrainScript.GetCardPoint
const jokerNumOf = (wild) => (num(wild) === 13 ? 12 : num(wild)); // a printed joker as wild joker makes aces jokers
const isJoker = (c, J) => num(c) === 13 || num(c) === J; // CardsManager.IsJokerCard
const plain = (c) => (c ? { cardId: c.cardId, cardIndex: c.cardIndex, cardTitle: c.cardTitle, cardType: c.cardType, cardValue: c.cardValue } : null);

function makeShoe(decks) {
  const cards = [];
  let id = 0;
  for (let d = 0; d < decks; d++) {
    for (let s = 1; s <= 4; s++) {
      for (let r = 1; r <= 13; r++) {
        const c = { cardId: id++, cardIndex: 0, cardTitle: String(r), cardType: String(s), cardValue: 0 };
        c.cardValue = cardPoint(num(c));
        cards.push(c);
      }
    }
    cards.push({ cardId: id++, cardIndex: 0, cardTitle: 'JOKER', cardType: 'Joker', cardValue: 0 });
  }
  shuffle(cards);
  cards.forEach((c, i) => { c.cardIndex = i; });
  return cards;
}

// ---- the client's rules (AIBrainScript, ported) ----------------------------------------------
const NORMAL = 0, PURE = 1, IMPURE = 2, SET = 3; // CardsGroupType

function isSequenceRanks(cards, jokers, aceLow) {
  const ranks = [];
  for (const c of cards) {
    const r = aceLow && num(c) === 12 ? 1 : num(c) + 2;
    if (ranks.includes(r)) return false;
    ranks.push(r);
  }
  ranks.sort((a, b) => a - b);
  return ranks[ranks.length - 1] - ranks[0] + 1 - ranks.length <= jokers;
}
function isSequence(cards, jokerAllowed, J) {
  const natural = [];
  let jokers = 0;
  for (const c of cards) {
    if (jokerAllowed && isJoker(c, J)) jokers++;
    else if (num(c) === 13) return false;
    else natural.push(c);
  }
  if (!natural.length) return true;
  if (natural.some((c) => suit(c) !== suit(natural[0]))) return false;
  return isSequenceRanks(natural, jokers, false) || isSequenceRanks(natural, jokers, true);
}
function isSet(cards, J) {
  const natural = cards.filter((c) => !isJoker(c, J));
  for (let i = 0; i < natural.length; i++) {
    for (let j = i + 1; j < natural.length; j++) if (num(natural[i]) !== num(natural[j]) || suit(natural[i]) === suit(natural[j])) return false;
  }
  return true;
}
function groupType(g, J) {
  if (g.length < 3) return NORMAL;
  if (isSequence(g, false, J)) return PURE;
  if (isSequence(g, true, J)) return IMPURE;
  if (isSet(g, J)) return SET;
  return NORMAL;
}
const cardsPoint = (g, J) => g.reduce((s, c) => s + (isJoker(c, J) ? 0 : cardPoint(num(c))), 0);
function calculate(groups, J) { // AIBrainScript.CalculateCardPoints
  const types = groups.map((g) => groupType(g, J));
  const counts = [0, 0, 0, 0];
  types.forEach((t) => counts[t]++);
  const pure = counts[PURE], sequences = pure + counts[IMPURE];
  let total = 0;
  groups.forEach((g, i) => {
    const counted = pure <= 0 ? true : sequences < 2 ? types[i] !== PURE : types[i] === NORMAL;
    if (counted) total += cardsPoint(g, J);
  });
  return { total: Math.min(total, MAX_POINTS), types, counts };
}
function longestSequence(cards, s) {
  const byRank = new Array(15).fill(null);
  for (const c of cards) if (suit(c) === s) { byRank[num(c) + 2] = c; if (num(c) === 12) byRank[1] = c; }
  let longest = [], seq = [];
  for (let r = 1; r < 15; r++) {
    if (!byRank[r] || seq.includes(byRank[r])) seq = [];
    if (byRank[r]) seq.push(byRank[r]);
    if (seq.length > longest.length) longest = seq;
  }
  return longest;
}
function getSet(cards, n) {
  const set = [];
  for (const c of cards) if (num(c) === n && !set.some((x) => suit(x) === suit(c))) set.push(c);
  return set;
}
function bestPairForJoker(cards, groups, J) {
  const counts = calculate(groups, J).counts;
  const needSequence = counts[PURE] + counts[IMPURE] < 2;
  let best = [], bestPoint = -1;
  for (let i = 0; i < cards.length; i++) {
    for (let j = i + 1; j < cards.length; j++) {
      const pair = [cards[i], cards[j]];
      const seqPair = suit(cards[i]) === suit(cards[j]) && (isSequenceRanks(pair, 1, false) || isSequenceRanks(pair, 1, true));
      const setPair = num(cards[i]) === num(cards[j]) && suit(cards[i]) !== suit(cards[j]);
      if (!seqPair && !setPair) continue;
      const point = cardsPoint(pair, J) + (seqPair && needSequence ? MAX_POINTS : 0);
      if (point > bestPoint) { bestPoint = point; best = pair; }
    }
  }
  if (!best.length) for (const c of cards) if (cardPoint(num(c)) > bestPoint) { bestPoint = cardPoint(num(c)); best = [c]; }
  return best;
}
function bestGroups(cards, J) { // AIBrainScript.GetBestCardsGroup
  const groups = [], jokers = [];
  let rest = [];
  for (const c of cards) (num(c) === 13 ? jokers : rest).push(c);
  for (let s = 0; s < 4; s++) {
    let seq = longestSequence(rest, s);
    while (seq.length >= 3) { const used = seq; groups.push(used); rest = rest.filter((c) => !used.includes(c)); seq = longestSequence(rest, s); }
  }
  for (let i = rest.length - 1; i >= 0; i--) if (isJoker(rest[i], J)) { jokers.push(rest[i]); rest.splice(i, 1); }
  for (let n = 0; n <= 12; n++) {
    const set = getSet(rest, n);
    if (set.length >= 3) { groups.push(set); rest = rest.filter((c) => !set.includes(c)); }
  }
  while (jokers.length) {
    const pair = bestPairForJoker(rest, groups, J);
    if (pair.length + jokers.length < 3) break;
    rest = rest.filter((c) => !pair.includes(c));
    while (pair.length < 3) pair.push(jokers.shift());
    groups.push(pair);
  }
  rest.push(...jokers);
  if (rest.length) groups.push(rest);
  return groups;
}
function handScore(cards, J) {
  const groups = bestGroups(cards, J), r = calculate(groups, J);
  let score = 0;
  groups.forEach((g, i) => { if (r.types[i] === NORMAL) score += cardsPoint(g, J); });
  if (r.counts[PURE] <= 0) score += MAX_POINTS;
  if (r.counts[PURE] + r.counts[IMPURE] < 2) score += MAX_POINTS / 2;
  return score;
}
function cardToDiscard(hand, keep, J) {
  let best = null, min = Infinity;
  hand.forEach((c, i) => {
    if (c === keep || isJoker(c, J)) return;
    const p = handScore(hand.filter((_, k) => k !== i), J);
    if (p < min || (p === min && cardPoint(num(c)) > cardPoint(num(best)))) { min = p; best = c; }
  });
  return best || hand[hand.length - 1];
}
function isCardUseful(hand, card, J) {
  const current = handScore(hand, J), all = [...hand, card];
  for (let i = 0; i < all.length - 1; i++) {
    if (isJoker(all[i], J)) continue;
    if (handScore(all.filter((_, k) => k !== i), J) < current) return true;
  }
  return false;
}
const isValidGroups = (groups, J) => { const r = calculate(groups, J); return r.total === 0 && r.counts[PURE] >= 1 && r.counts[PURE] + r.counts[IMPURE] >= 2; };

// A 14-card hand that shows: the card to put on the finish slot and the 13 cards' groups, or null.
function findShow(hand, J) {
  for (const c of hand) {
    const groups = bestGroups(hand.filter((x) => x !== c), J);
    if (isValidGroups(groups, J)) return { finish: c, groups };
  }
  return null;
}

// getBotPoints: the client groups a bot's 13 cards by position, 0-2, 3-6, 7-9 and 10-12. Put the bot's best
// melds in those windows so its points are those of its hand.
const WINDOWS = [3, 4, 3, 3];
function arrangeForClient(hand, J) {
  const groups = bestGroups(hand, J), r = calculate(groups, J);
  const order = { [PURE]: 0, [IMPURE]: 1, [SET]: 2 };
  const melds = groups.map((g, i) => ({ g: [...g], t: r.types[i] })).filter((m) => m.t !== NORMAL).sort((a, b) => order[a.t] - order[b.t]);
  const rest = groups.filter((g, i) => r.types[i] === NORMAL).flat();
  const windows = [null, null, null, null];
  for (const m of melds) {
    let w = m.g.length >= 4 && !windows[1] ? 1 : [0, 2, 3].find((k) => !windows[k]);
    if (w === undefined) { rest.push(...m.g); continue; }
    windows[w] = m.g.slice(0, WINDOWS[w]);
    rest.push(...m.g.slice(WINDOWS[w]));
  }
  return windows.map((g, k) => { g = g || []; while (g.length < WINDOWS[k] && rest.length) g.push(rest.shift()); return g; });
}

// A valid 13-card hand in the windows' shape (pure run of 3, pure run of 4, run of 3, set or run of 3; the last
// two may use a joker) taken from `pool`, or null.
function buildWinningHand(pool, J) {
  const natural = (c) => num(c) !== 13;
  function run(cards, len, jokerAllowed) {
    const jokers = jokerAllowed ? cards.filter((c) => isJoker(c, J)) : [];
    for (const s of shuffle([0, 1, 2, 3])) {
      for (const start of shuffle(Array.from({ length: 15 - len }, (_, i) => i + 1))) { // ranks start..start+len-1, 1 and 14 = ace
        const picked = [];
        let missing = 0;
        for (let r = start; r < start + len; r++) {
          const c = cards.find((x) => natural(x) && suit(x) === s && (num(x) + 2 === r || (r === 1 && num(x) === 12)) && !picked.includes(x)
            && !(jokerAllowed && isJoker(x, J) && jokers.length <= missing)); // keep enough jokers for the gaps
          if (c) picked.push(c); else { missing++; picked.push(null); }
        }
        if (missing === 0) return picked;
        if (jokerAllowed && missing === 1 && len - missing >= 2) {
          const joker = jokers.find((j) => !picked.includes(j));
          if (joker) return picked.map((c) => c || joker);
        }
      }
    }
    return null;
  }
  function set(cards, jokerAllowed) {
    for (const n of shuffle(Array.from({ length: 13 }, (_, i) => i))) {
      const same = getSet(cards.filter((c) => natural(c) && !(jokerAllowed && isJoker(c, J) && n !== J)), n);
      if (same.length >= 3) return same.slice(0, 3);
      if (jokerAllowed && same.length === 2) { const joker = cards.find((c) => isJoker(c, J) && !same.includes(c)); if (joker) return [...same, joker]; }
    }
    return null;
  }
  for (let attempt = 0; attempt < 20; attempt++) {
    let rest = [...pool];
    const take = (g) => { if (g) rest = rest.filter((c) => !g.includes(c)); return g; };
    const g2 = take(run(rest, 4, false));
    const g1 = g2 && take(run(rest, 3, false));
    const g3 = g1 && take(run(rest, 3, true));
    const g4 = g3 && take(random() < 0.5 ? set(rest, true) || run(rest, 3, true) : run(rest, 3, true) || set(rest, true));
    if (g4) {
      const groups = [g1, g2, g3, g4];
      if (isValidGroups(groups, J)) return groups;
    }
  }
  return null;
}

// ---- state --------------------------------------------------------------------------------
const tables = new Map();         // tableId -> table
const users = new Map();          // userId (string) -> table (a human's current table)
const socketUser = new WeakMap(); // socket -> userId
let tableCounter = 0, botCounter = 0;

const isPool = (t) => t.room.gameType === 'Pool';
const isBestOf = (t) => t.room.gameType === 'Bestof';
const humans = (t) => t.seats.filter((s) => !s.bot);
const inRound = (s) => s.dealt && !s.out;                 // still playing this round
const inGame = (s) => !s.left && !s.eliminated;           // still playing this game
const idOut = (id) => (/^\d+$/.test(String(id)) ? Number(id) : String(id)); // userId as the client int.Parse()s it

function newPhase(t) { t.epoch++; for (const h of t.timers) clearTimeout(h); t.timers.clear(); }
function schedule(t, seconds, fn) {
  const epoch = t.epoch;
  const h = setTimeout(() => { t.timers.delete(h); if (!t.closed && t.epoch === epoch) fn(); }, seconds * SEC);
  t.timers.add(h);
}
// onTick(from), one game second later onTick(from - 1) ... onTick(0), then onEnd() at once.
function countdown(t, from, onTick, onEnd) {
  let n = from;
  const step = () => { onTick(n); if (n <= 0) { onEnd(); return; } n--; schedule(t, 1, step); };
  step();
}

function emit(seat, event, data) { if (!seat.bot && seat.socket && seat.connected) seat.socket.emit(event, data); }
function broadcast(t, event, data, filter) { for (const s of t.seats) if (!filter || filter(s)) emit(s, event, data); }

function playerObjects(t) {
  return t.seats.map((s, i) => ({
    tableId: t.id, matchRound: t.round, isStart: t.dealt, userId: idOut(s.userId), socketId: s.bot ? 'bot-' + s.userId : (s.socketId || ''),
    userName: s.name, totalPoints: s.total, isBlocked: t.dealt ? !inRound(s) : s.left, isGameBlock: t.dealt ? !inRound(s) : s.left,
    isturn: t.dealt && t.state !== 'results' && t.turn === i, cards: s.dealt ? s.hand.map(plain) : [],
  }));
}
function turnData(t, cardEvent = false, whichCard = false, extra = {}) {
  const pile = t.pile;
  return { turnAndCard: Object.assign({
    nextcard: plain(top(t.stack)), openCard: plain(top(pile) || t.lastOpen), oldOpenCard: pile.length > 1 ? plain(pile[pile.length - 2]) : false,
    currentTurnIndex: t.turn, cardEvent, whichCard,
  }, extra) };
}
function sendSeats(t) { broadcast(t, 'playerObject', playerObjects(t)); }
function sendTurn(t, cardEvent, whichCard, extra) { sendSeats(t); broadcast(t, 'remainingCardsAndTurn', turnData(t, cardEvent, whichCard, extra)); }

function makeSeat(fields) {
  return Object.assign({ bot: false, socket: null, socketId: '', connected: false, left: false, eliminated: false, total: 0, rounds: [],
    dealt: false, hand: [], out: null, points: null, drawn: null, drawnFrom: null, hasDrawn: false, discards: [], submit: null,
    turns: 0, showAt: Infinity, arranged: null, botCards: null }, fields);
}
function makeBot(t) {
  const used = new Set(t.seats.map((s) => s.name));
  const free = BOT_NAMES.filter((n) => !used.has(n));
  const name = free.length ? free[Math.floor(random() * free.length)] : 'Player' + randInt(100, 999);
  return makeSeat({ bot: true, userId: String(900000 + ++botCounter), name, connected: true });
}

// ---- tables -------------------------------------------------------------------------------
function roomOf(data) {
  const players = Math.min(6, Math.max(2, parseInt(data.players, 10) || 2));
  const type = String(data.gameType || '');
  const gameType = /pool/i.test(type) ? 'Pool' : /best/i.test(type) ? 'Bestof' : 'Point';
  let gameOrPoint = parseInt(data.gameOrpoint, 10);
  if (!(gameOrPoint > 0)) gameOrPoint = gameType === 'Pool' ? 101 : gameType === 'Bestof' ? 2 : 80;
  const room = { roomId: String(data.roomId || ''), players, gameType, gameOrPoint, value: String(data.value == null ? '' : data.value) };
  room.key = [room.roomId, players, gameType, gameOrPoint, room.value].join('|');
  return room;
}

function createTable(room) {
  const t = { id: String(300000000 + ++tableCounter), room, seats: [], state: 'waiting', round: 0, dealt: false, stack: [], pile: [],
    lastOpen: null, wild: null, J: null, turn: 0, starter: -1, dealer: -1, toss: null, winner: null, gameWinner: null,
    results: null, botReplies: {}, botTarget: null, epoch: 0, timers: new Set(), abandonTimer: null, closed: false, over: false };
  tables.set(t.id, t);
  log('table', t.id, 'created for', room.key);
  return t;
}

function closeTable(t, why) {
  if (t.closed) return;
  newPhase(t);
  t.closed = true;
  if (t.abandonTimer) clearTimeout(t.abandonTimer);
  tables.delete(t.id);
  for (const s of humans(t)) if (users.get(s.userId) === t) users.delete(s.userId);
  log('table', t.id, 'closed:', why);
}

function checkAbandon(t) {
  if (t.closed) return;
  if (!humans(t).some((s) => !s.left)) { closeTable(t, 'no players left'); return; }
  const live = humans(t).some((s) => !s.left && s.connected);
  if (live) { if (t.abandonTimer) { clearTimeout(t.abandonTimer); t.abandonTimer = null; } }
  else if (!t.abandonTimer) t.abandonTimer = setTimeout(() => closeTable(t, 'no connected player'), TIME.ABANDON * SEC);
}

function startWaiting(t) {
  newPhase(t);
  t.state = 'waiting';
  countdown(t, TIME.WAIT, (n) => broadcast(t, 'waitingCountdown', n), () => {
    if (t.seats.length >= t.room.players) return;
    if (!BOTS_ON) {
      broadcast(t, 'playerObject', []);
      log('table', t.id, 'waiting timed out');
      closeTable(t, 'waiting timed out');
      return;
    }
    while (t.seats.length < t.room.players) t.seats.push(makeBot(t));
    startGame(t);
  });
}

function startGame(t) {
  newPhase(t);
  t.state = 'toss';
  t.round = 0; t.dealt = false; t.over = false; t.gameWinner = null; t.starter = -1;
  for (const s of t.seats) Object.assign(s, { total: 0, rounds: [], eliminated: false, dealt: false, hand: [], out: null });
  sendSeats(t);
  schedule(t, TIME.TOSS_AFTER_SEATS, () => {
    // The cut: one card each from one deck without jokers; highest number (2..14, ace 14), then type (1..4) wins.
    const draw = shuffle(Array.from({ length: 52 }, (_, i) => ({ num: 2 + (i % 13), type: 1 + Math.floor(i / 13) })));
    const cuts = t.seats.map((s, i) => Object.assign({ userName: s.name, userId: idOut(s.userId) }, draw[i]));
    t.toss = { arrayTurn: cuts }; // in the order of the seats the clients show now
    broadcast(t, 'tosData', t.toss);
    const order = t.seats.map((s, i) => ({ s, c: cuts[i] })).sort((a, b) => b.c.num - a.c.num || b.c.type - a.c.type);
    t.seats = order.map((o) => o.s);
    t.dealer = t.seats.length - 1;
    log('table', t.id, 'cut won by', t.seats[0].name, '- dealer', t.seats[t.dealer].name);
    schedule(t, TIME.TOSS, () => deal(t));
  });
}

function nextIndex(t, from, ok) {
  for (let k = 1; k <= t.seats.length; k++) { const i = (from + k) % t.seats.length; if (ok(t.seats[i])) return i; }
  return -1;
}

function deal(t) {
  newPhase(t);
  const players = t.seats.filter(inGame);
  if (players.length < 2 || !humans(t).some((s) => !s.left)) { finishGame(t); return; }
  t.round++;
  t.state = 'deal';
  t.dealt = true;
  t.winner = null; t.results = null; t.botReplies = {}; t.botTarget = null; t.shower = null;
  const shoe = makeShoe(t.room.players > 2 ? 2 : 1);
  for (const s of t.seats) Object.assign(s, { dealt: inGame(s), hand: [], out: null, points: null, drawn: null, drawnFrom: null,
    hasDrawn: false, discards: [], submit: null, turns: 0, arranged: null, botCards: null,
    showAt: s.bot && BOT_SHOW ? randInt(BOT_SHOW[0], BOT_SHOW[1]) : Infinity });
  for (let k = 0; k < 13; k++) for (const s of t.seats) if (s.dealt) s.hand.push(shoe.pop());
  t.wild = shoe.pop();
  t.J = jokerNumOf(t.wild);
  t.pile = [shoe.pop()];
  t.lastOpen = t.pile[0];
  t.stack = shoe;
  // Round 1: the cut's winner (seat 0) starts; later rounds: the next seat still in the game.
  t.starter = t.starter < 0 ? nextIndex(t, t.seats.length - 1, (s) => s.dealt) : nextIndex(t, t.starter, (s) => s.dealt);
  t.turn = t.starter;
  log('table', t.id, 'round', t.round, 'dealt; wild joker', t.wild.cardTitle + '/' + t.wild.cardType, '- first turn', t.seats[t.turn].name);
  sendSeats(t);
  broadcast(t, 'jocker', plain(t.wild));
  broadcast(t, 'remainingCardsAndTurn', turnData(t));
  schedule(t, TIME.DEAL, () => startTurn(t));
}

function refillStack(t) {
  if (t.stack.length) return;
  const keep = t.pile.pop();
  t.stack = shuffle(t.pile);
  t.pile = keep ? [keep] : [];
  log('table', t.id, 'stock empty: discards reshuffled,', t.stack.length, 'cards');
}

function startTurn(t) {
  newPhase(t);
  t.state = 'turn';
  if (!inRound(t.seats[t.turn])) { t.turn = nextIndex(t, t.turn, inRound); sendTurn(t, false, false); }
  const seat = t.seats[t.turn];
  seat.drawn = null; seat.drawnFrom = null;
  countdown(t, TIME.TURN, (n) => broadcast(t, 'cardDropTimeCount', n), () => turnTimedOut(t));
  if (seat.bot) schedule(t, between(TIME.BOT_DRAW), () => botDraw(t, seat));
}

function drawCard(t, seat, from) {
  let card;
  if (from === 'openCard' && t.pile.length) { card = t.pile.pop(); t.lastOpen = card; } else { from = 'nextcard'; card = t.stack.pop(); }
  refillStack(t);
  seat.hand.push(card);
  seat.drawn = card; seat.drawnFrom = from; seat.hasDrawn = true;
  // After a pick from the pile: openCard is the card taken, oldOpenCard the pile's new top.
  const extra = from === 'openCard' ? { openCard: plain(card), oldOpenCard: t.pile.length ? plain(top(t.pile)) : false } : {};
  broadcast(t, 'remainingCardsAndTurn', turnData(t, 'get', from, extra));
  return card;
}

function discardAndPass(t, seat, card) {
  if (!seat.hand.includes(card)) card = seat.drawn || top(seat.hand);
  seat.hand.splice(seat.hand.indexOf(card), 1);
  t.pile.push(card);
  seat.discards.push(card);
  seat.turns++;
  seat.drawn = null; seat.drawnFrom = null;
  passTurn(t, 'drop');
}

function passTurn(t, cardEvent) {
  newPhase(t);
  t.turn = nextIndex(t, t.turn, inRound);
  sendTurn(t, cardEvent, false);
  startTurn(t);
}

function turnTimedOut(t) {
  const seat = t.seats[t.turn];
  log('table', t.id, 'turn timed out:', seat.name);
  if (!seat.drawn) drawCard(t, seat, 'nextcard');
  discardAndPass(t, seat, seat.drawn);
}

// ---- bots ---------------------------------------------------------------------------------
function botDraw(t, seat) {
  const open = top(t.pile);
  const from = open && !isJoker(open, t.J) && isCardUseful(seat.hand, open, t.J) ? 'openCard' : 'nextcard';
  drawCard(t, seat, from);
  schedule(t, between(TIME.BOT_DISCARD), () => botDiscard(t, seat));
}

function botDiscard(t, seat) {
  const J = t.J;
  const show = findShow(seat.hand, J);
  if (show) { botShow(t, seat, show.finish, show.groups, null); return; }
  if (seat.turns + 1 >= seat.showAt) {
    // The pool: its own 14 cards and the stock (nobody sees the stock's order).
    const groups = buildWinningHand([...seat.hand, ...t.stack], J);
    if (groups) {
      const used = new Set(groups.flat());
      const before = seat.hand.slice();
      const spare = before.filter((c) => !used.has(c));
      const finish = spare.shift() || t.stack.find((c) => !used.has(c));
      // Cards taken from the stock are replaced there by the hand's spare cards, so every card stays once.
      const stack = t.stack.filter((c) => !used.has(c) && c !== finish);
      for (const c of spare) stack.splice(Math.floor(random() * (stack.length + 1)), 0, c);
      t.stack = stack;
      botShow(t, seat, finish, groups, before.filter((c) => c !== finish).slice(0, 13));
      return;
    }
  }
  const keep = seat.drawnFrom === 'openCard' ? seat.drawn : null;
  discardAndPass(t, seat, cardToDiscard(seat.hand, keep, J));
}

function botShow(t, seat, finish, groups, wrongCards) {
  newPhase(t);
  if (groups.map((g) => g.length).join() !== WINDOWS.join()) { // the client reads a bot's groups by position
    const windows = arrangeForClient(groups.flat(), t.J);
    if (isValidGroups(windows, t.J)) groups = windows;
  }
  seat.hand = groups.flat();
  seat.turns++;
  seat.submit = { cards: seat.hand.slice(), cardGroup: { groups: groups.map((g) => g.length), result: '' }, point: 0 };
  seat.botCards = { cards: seat.hand.slice(), wrong: wrongCards || seat.hand.slice() };
  log('table', t.id, 'bot', seat.name, 'shows', plain(finish).cardTitle + '/' + plain(finish).cardType, 'on the finish slot', wrongCards ? '(hand given by the server)' : '(its own hand)');
  validShow(t, seat);
}

// ---- show, drop, results ------------------------------------------------------------------
function startDeclare(t, seat) {
  newPhase(t);
  t.state = 'declare';
  t.shower = seat;
  countdown(t, TIME.DECLARE, (n) => emit(seat, 'showCardTime', n), () => {
    log('table', t.id, seat.name, 'did not send the shown cards: wrong show');
    wrongShow(t, seat, null);
  });
}

function cardsFrom(seat, list) {
  if (!Array.isArray(list)) return null;
  const byId = new Map(seat.hand.map((c) => [c.cardId, c]));
  const out = [];
  for (const x of list) { const c = x && byId.get(Number(x.cardId)); if (c && !out.includes(c)) out.push(c); }
  return out;
}

function submission(seat, data, result) {
  const cards = cardsFrom(seat, data && data.cards) || [];
  const group = data && data.cardGroup && typeof data.cardGroup === 'object' ? data.cardGroup : {};
  return { cards, cardGroup: { groups: Array.isArray(group.groups) ? group.groups.map(Number) : [], result: result != null ? result : String(group.result || '') },
    point: Math.max(0, Math.min(MAX_POINTS, Math.round(Number(data && data.point) || 0))) };
}

// A 14-card hand that showed: takes out the card on the finish slot (the one the 13 shown cards leave out) and
// makes the submission's cards the 13 left. Returns that card (null if the hand has 13 cards).
function takeFinish(seat, sub) {
  let finish = null;
  if (seat.hand.length > 13) {
    finish = (sub.cards.length === 13 && seat.hand.find((c) => !sub.cards.includes(c))) || seat.drawn || top(seat.hand);
    seat.hand.splice(seat.hand.indexOf(finish), 1);
  }
  if (sub.cards.length !== seat.hand.length || sub.cards.some((c) => !seat.hand.includes(c))) sub.cards = seat.hand.slice();
  return finish;
}

function wrongShow(t, seat, data) {
  newPhase(t);
  const sub = submission(seat, data, 'wrongShow');
  const finish = takeFinish(seat, sub);
  if (finish) t.pile.push(finish); // a wrong show's card goes to the pile
  seat.submit = sub;
  seat.out = 'wrongShow';
  seat.points = WRONG_SHOW_POINTS;
  seat.drawn = null;
  t.shower = null;
  log('table', t.id, seat.name, 'wrong show');
  if (!afterSomeoneOut(t)) passTurn(t, finish ? 'drop' : false);
}

// After a seat leaves the round during play: true when the round ended because one seat is left in it (it wins
// without showing).
function afterSomeoneOut(t) {
  if (t.state === 'show' || t.state === 'results') return false;
  const left = t.seats.filter(inRound);
  if (left.length > 1) return false;
  t.winner = left[0] || null;
  if (t.winner) {
    t.winner.submit = null;
    if (t.winner.hand.length > 13) { const extra = t.winner.drawn || top(t.winner.hand); t.winner.hand.splice(t.winner.hand.indexOf(extra), 1); t.pile.push(extra); }
  }
  sendSeats(t); // the seat that went out shows as out before the results
  endRound(t);
  return true;
}

function validShow(t, seat) {
  newPhase(t);
  t.winner = seat;
  t.shower = null;
  t.state = 'show';
  const target = (t.winner.bot ? null : t.winner.connected ? t.winner : null) || humans(t).find((s) => s.connected && s.dealt) || null;
  t.botTarget = target;
  log('table', t.id, seat.name, 'shows; everyone sends their cards');
  for (const b of t.seats) {
    if (!b.bot || !inRound(b)) continue;
    if (b !== t.winner) { b.arranged = arrangeForClient(b.hand, t.J); b.botCards = { cards: b.arranged.flat(), wrong: [] }; }
    if (target) {
      emit(target, 'getBotPoints', { userId: idOut(b.userId), cards: b.botCards.cards.map(plain), isWinnerBot: b === t.winner,
        reserverBotWrongCards: b === t.winner ? b.botCards.wrong.map(plain) : [] });
    }
  }
  countdown(t, TIME.SHOW, (n) => broadcast(t, 'showCardTime', n, (s) => s.dealt), () => endRound(t));
  checkShowDone(t);
}

function checkShowDone(t) {
  if (t.state !== 'show') return;
  const target = t.botTarget && t.botTarget.connected ? t.botTarget : null;
  const done = t.seats.every((s) => !inRound(s) || s === t.winner
    || (s.bot ? !target || t.botReplies[s.userId] : !s.connected || s.submit));
  const winnerBotDone = !t.winner.bot || !target || t.botReplies[t.winner.userId];
  if (done && winnerBotDone) endRound(t);
}

function dropRound(t, seat, data) {
  const sub = submission(seat, data, 'drop');
  const extra = takeFinish(seat, sub); // the client drops before drawing; a drawn card would go back to the pile
  if (extra) t.pile.push(extra);
  seat.submit = sub;
  seat.out = 'drop';
  seat.points = seat.hasDrawn ? MIDDLE_DROP : FIRST_DROP;
  log('table', t.id, seat.name, 'drops for', seat.points);
  outOfRound(t, seat);
}

// A seat left the round (drop or leaving): end the round, pass its turn, or just tell the table.
function outOfRound(t, seat) {
  if (afterSomeoneOut(t)) return;
  if (t.state === 'turn' && t.seats[t.turn] === seat) passTurn(t, false);
  else if (t.state === 'declare' && t.shower === seat) passTurn(t, false);
  else { sendSeats(t); checkShowDone(t); }
}

function pointsOf(t, s) {
  if (s === t.winner) return 0;
  if (s.points != null) return s.points;              // drop, wrong show, left
  if (s.bot) {
    const reply = t.botReplies[s.userId];
    if (reply) return Math.max(2, Math.min(MAX_POINTS, reply.point));
    return Math.max(2, calculate(s.arranged || arrangeForClient(s.hand, t.J), t.J).total);
  }
  if (s.submit) return Math.max(0, Math.min(MAX_POINTS, s.submit.point));
  return Math.max(2, calculate(bestGroups(s.hand, t.J), t.J).total);
}

function endRound(t) {
  newPhase(t);
  t.state = 'results';
  const value = parseFloat(t.room.value) || 1;
  const dealt = t.seats.filter((s) => s.dealt);
  for (const s of dealt) { s.roundPoints = pointsOf(t, s); s.total += s.roundPoints; s.rounds.push(s.roundPoints); }
  const newlyOut = [];
  if (isPool(t)) for (const s of dealt) if (!s.left && s !== t.winner && s.total >= t.room.gameOrPoint) { s.eliminated = true; newlyOut.push(s); }
  const alive = t.seats.filter(inGame);
  let over = t.room.gameType === 'Point' || alive.length <= 1 || !humans(t).some((s) => !s.left);
  if (isBestOf(t) && t.round >= t.room.gameOrPoint) over = true;
  let champion = null;
  if (over) {
    const pool = alive.length ? alive : dealt;
    const min = Math.min(...pool.map((s) => s.total));
    champion = t.room.gameType === 'Point' || (pool.includes(t.winner) && t.winner.total === min) ? t.winner : pool.find((s) => s.total === min);
  }
  t.over = over;
  t.gameWinner = champion;
  const prize = t.room.gameType === 'Point' ? dealt.reduce((sum, s) => sum + (s === t.winner ? 0 : s.roundPoints), 0) * value : value * t.seats.length;
  const round2 = (x) => Math.round(x * 100) / 100;
  t.results = t.seats.map((s) => {
    const isWinner = s === t.winner;
    let cards = [], cardGroup = [];
    if (s.dealt && s.out !== 'left') {
      if (s.submit) { cards = s.submit.cards; cardGroup = s.submit.cardGroup; }
      else if (s.bot && s.arranged) { cards = s.arranged.flat(); cardGroup = { groups: s.arranged.map((g) => g.length), result: '' }; }
      else { const g = bestGroups(s.hand, t.J); cards = g.flat(); cardGroup = { groups: g.map((x) => x.length), result: '' }; }
    }
    let winningAmount = 0;
    if (t.room.gameType === 'Point') winningAmount = isWinner ? round2(prize) : s.dealt ? -round2(s.roundPoints * value) : 0;
    else if (over && s === champion) winningAmount = round2(prize);
    const message = s === champion ? 'Won the game' : isWinner ? 'Won the round' : s.left ? 'Left the table' : s.eliminated ? 'Eliminated'
      : s.out === 'drop' ? 'Dropped' : s.out === 'wrongShow' ? 'Wrong show' : s.dealt ? 'Lost the round' : '';
    return { name: s.name, isWinner, gamePoints: s.dealt ? s.roundPoints : 0, totalPoints: s.total, socketId: s.bot ? 'bot-' + s.userId : s.socketId,
      userId: idOut(s.userId), cardGroup: Array.isArray(cardGroup) ? [] : cardGroup, cards: cards.map(plain), winningAmount, message };
  });
  log('table', t.id, 'round', t.round, 'results:', t.results.map((r) => r.name + ' ' + r.gamePoints + '/' + r.totalPoints).join(', '),
    over ? '- game over, won by ' + (champion ? champion.name : 'nobody') : '');
  const timeEvent = over ? 'gameOverTime' : 'nextRoundTime';
  let first = true, lastRematch = '';
  countdown(t, TIME.RESULT, (n) => {
    broadcast(t, 'tableResults', t.results);
    broadcast(t, timeEvent, n);
    if (first) {
      first = false;
      if (over) for (const s of humans(t)) emit(s, 'winnerMsg', s === champion ? 'You are win.' : 'You are loss.');
      else for (const s of newlyOut) emit(s, 'winnerMsg', 'You are loss.');
    }
    if (over) {
      const list = JSON.stringify(rematchList(t));
      if (list !== lastRematch) { lastRematch = list; broadcast(t, 'reMatchDetails', JSON.parse(list)); }
    }
  }, () => {
    if (over) schedule(t, TIME.REMATCH, () => finishGame(t));
    else schedule(t, TIME.NEXT_DEAL, () => deal(t));
  });
}

function rematchList(t) { return humans(t).filter((s) => !s.left && s.connected).map((s) => ({ userId: idOut(s.userId), userName: s.name })); }

// Game over: the humans still connected play again at this table (bots leave), else the table closes.
function finishGame(t) {
  const stay = humans(t).filter((s) => !s.left && s.connected);
  if (!stay.length) { closeTable(t, 'game over'); return; }
  log('table', t.id, 'rematch with', stay.map((s) => s.name).join(', '));
  t.seats = stay;
  t.dealt = false; t.round = 0;
  for (const s of t.seats) Object.assign(s, { total: 0, rounds: [], eliminated: false, dealt: false, hand: [], out: null });
  if (t.seats.length >= t.room.players) startGame(t);
  else { sendSeats(t); startWaiting(t); }
}

// ---- seats and sockets --------------------------------------------------------------------
function seatOf(t, userId) { return t && t.seats.find((s) => !s.bot && s.userId === userId); }

function bind(t, seat, socket) {
  if (seat.socket && seat.socket !== socket && seat.socket.connected) {
    log('table', t.id, seat.name, 'joined from another socket: forceLeft to', seat.socket.id);
    seat.socket.emit('forceLeft', { message: 'Another session is running with same account' });
  }
  seat.socket = socket; seat.socketId = socket.id; seat.connected = true;
  socketUser.set(socket, seat.userId);
  users.set(seat.userId, t);
  checkAbandon(t);
}

function sendState(t, seat) {
  emit(seat, 'playerObject', playerObjects(t));
  if (t.dealt) {
    emit(seat, 'jocker', plain(t.wild));
    emit(seat, 'remainingCardsAndTurn', turnData(t));
  } else if (t.state === 'toss' && t.toss) emit(seat, 'tosData', t.toss);
}

function leave(t, seat, why) {
  if (t.closed || seat.left) return;
  log('table', t.id, seat.name, why);
  if (users.get(seat.userId) === t) users.delete(seat.userId);
  if (t.state === 'waiting') {
    t.seats.splice(t.seats.indexOf(seat), 1);
    if (!humans(t).length) { closeTable(t, 'no players left'); return; }
    sendSeats(t);
    return;
  }
  if (t.state === 'toss') { // the cut is under way: a bot takes the seat
    const bot = makeBot(t);
    t.seats[t.seats.indexOf(seat)] = bot;
    if (t.toss) { const cut = t.toss.arrayTurn.find((c) => String(c.userId) === seat.userId); if (cut) Object.assign(cut, { userName: bot.name, userId: idOut(bot.userId) }); }
    checkAbandon(t);
    if (!t.closed) sendSeats(t);
    return;
  }
  seat.left = true;
  const playing = t.state === 'turn' || t.state === 'deal' || t.state === 'declare' || (t.state === 'show' && seat !== t.winner);
  if (inRound(seat) && playing) {
    if (seat.hand.length > 13) { const extra = seat.drawn || top(seat.hand); seat.hand.splice(seat.hand.indexOf(extra), 1); t.pile.push(extra); }
    seat.out = 'left';
    seat.points = LEFT_POINTS;
    checkAbandon(t);
    if (t.closed) return;
    outOfRound(t, seat);
  } else {
    checkAbandon(t);
    if (!t.closed && t.state !== 'results') sendSeats(t);
  }
}

function joinRoom(socket, data) {
  data = data || {};
  const userId = String(data.userId == null ? '' : data.userId);
  if (!userId) return;
  const room = roomOf(data);
  const name = String(data.userName || 'Player');
  const current = users.get(userId);
  const seat = seatOf(current, userId);
  if (current && !current.closed && seat && !seat.left) {
    if (current.room.key === room.key) {
      log('table', current.id, name, 'rejoins');
      bind(current, seat, socket);
      sendState(current, seat);
      return;
    }
    leave(current, seat, 'left for another room');
  }
  let t = [...tables.values()].find((x) => x.state === 'waiting' && x.room.key === room.key && x.seats.length < room.players);
  const created = !t;
  if (created) t = createTable(room);
  const s = makeSeat({ userId, name });
  t.seats.push(s);
  bind(t, s, socket);
  log('table', t.id, name, 'sits down (' + t.seats.length + '/' + room.players + ')');
  sendSeats(t);
  if (t.seats.length >= room.players) startGame(t);
  else if (created) startWaiting(t);
}

function userReconnect(socket, data) {
  data = data || {};
  const userId = String(data.userId == null ? '' : data.userId);
  const t = users.get(userId);
  const seat = seatOf(t, userId);
  const ok = t && !t.closed && seat && !seat.left && (!data.tableId || String(data.tableId) === t.id) && !t.over;
  socket.emit('userReconnectMsg', ok ? { success: true, message: 'Reconnect Success' } : { success: false, message: 'Match is ended.' });
  if (!ok) return;
  log('table', t.id, seat.name, 'reconnects');
  bind(t, seat, socket);
  sendState(t, seat);
}

function seatFor(socket, data) {
  const userId = socketUser.get(socket) || String((data && data.userId) || '');
  const t = users.get(userId);
  const seat = seatOf(t, userId);
  if (!t || t.closed || !seat || seat.socket !== socket) return {};
  return { t, seat };
}

function onDisconnect(socket) {
  const userId = socketUser.get(socket);
  const t = userId && users.get(userId);
  const seat = seatOf(t, userId);
  if (!t || !seat || seat.socket !== socket) return;
  seat.connected = false;
  if (t.state === 'waiting') { leave(t, seat, 'disconnected while waiting'); return; }
  log('table', t.id, seat.name, 'disconnected (the seat stays; its turns are played for it)');
  checkAbandon(t);
  checkShowDone(t);
}

const handlers = {
  joinRoom,
  userReconnect,
  getCard(socket, data) {
    const { t, seat } = seatFor(socket, data);
    if (t && t.state === 'deal' && t.seats[t.turn] === seat) startTurn(t); // the first player may draw before the deal's wait ends
    if (!t || t.state !== 'turn' || t.seats[t.turn] !== seat || seat.drawn) return log('getCard ignored (not this seat\'s draw)');
    const from = data && data.cardThrow === 'openCard' ? 'openCard' : 'nextcard';
    const expected = from === 'openCard' ? top(t.pile) : top(t.stack);
    const card = drawCard(t, seat, from);
    if (data && data.getcard && expected && Number(data.getcard.cardId) !== expected.cardId) log('table', t.id, seat.name, 'drew', card.cardId, 'but named', data.getcard.cardId);
  },
  dropCard(socket, data) {
    const { t, seat } = seatFor(socket, data);
    if (!t || t.state !== 'turn' || t.seats[t.turn] !== seat || !seat.drawn) return log('dropCard ignored (not this seat\'s discard)');
    const id = data && data.card ? Number(data.card.cardId) : NaN;
    const card = seat.hand.find((c) => c.cardId === id) || seat.drawn;
    const named = new Set(Array.isArray(data && data.userCards) ? data.userCards.map((c) => Number(c && c.cardId)) : []);
    discardAndPass(t, seat, card);
    if (named.size && (named.size !== seat.hand.length || seat.hand.some((c) => !named.has(c.cardId)))) log('table', t.id, seat.name, 'hand differs from the client\'s userCards');
  },
  showCards(socket, data) {
    const { t, seat } = seatFor(socket, data);
    if (!t || t.state !== 'turn' || t.seats[t.turn] !== seat || seat.hand.length <= 13) return log('showCards ignored');
    log('table', t.id, seat.name, 'shows');
    startDeclare(t, seat);
  },
  sendShowCards(socket, data) {
    const { t, seat } = seatFor(socket, data);
    if (!t) return;
    if (t.state === 'declare' && t.shower === seat) {
      const sub = submission(seat, data);
      if (sub.cardGroup.result === 'wrongShow' || sub.point > 0) { wrongShow(t, seat, data); return; }
      takeFinish(seat, sub); // the finish slot's card leaves the game with the round
      seat.submit = sub;
      validShow(t, seat);
    } else if (t.state === 'show' && inRound(seat) && seat !== t.winner && !seat.submit) {
      const sub = submission(seat, data, '');
      takeFinish(seat, sub);
      seat.submit = sub;
      checkShowDone(t);
    }
  },
  dropRound(socket, data) {
    const { t, seat } = seatFor(socket, data);
    if (t && t.state === 'deal' && t.seats[t.turn] === seat) startTurn(t); // the first player may drop before the deal's wait ends
    if (!t || !inRound(seat) || t.state !== 'turn') return log('dropRound ignored');
    dropRound(t, seat, data);
  },
  getBotPoints(socket, data) {
    const { t } = seatFor(socket, data);
    if (!t || t.state !== 'show' || !data) return;
    const bot = t.seats.find((s) => s.bot && s.userId === String(data.userId));
    if (!bot || t.botReplies[bot.userId]) return;
    t.botReplies[bot.userId] = { point: Math.round(Number(data.point) || 0), reservePoint: Math.round(Number(data.reservePoint) || 0) };
    checkShowDone(t);
  },
  sendMessage(socket, data) {
    const { t } = seatFor(socket, data);
    if (t) broadcast(t, 'sendMessage', data); else socket.emit('sendMessage', data);
  },
  oldMatchResult(socket, data) {
    const { t } = seatFor(socket, data);
    socket.emit('oldMatchResult', t ? t.seats.filter((s) => s.rounds.length || s.dealt).map((s) => ({ userId: idOut(s.userId), userName: s.name, roundPoints: s.rounds.slice(), totalPoints: s.total })) : []);
  },
  getDiscardDetails(socket, data) {
    const { t } = seatFor(socket, data);
    socket.emit('getDiscardDetails', t ? t.seats.filter((s) => s.dealt).map((s) => ({ userId: idOut(s.userId), userName: s.name, disCards: s.discards.map(plain) })) : []);
  },
  leftFromTable(socket, data) {
    const { t, seat } = seatFor(socket, data);
    if (t) leave(t, seat, 'left the table');
  },
};

function socket(sock) {
  for (const [event, fn] of Object.entries(handlers)) {
    sock.on(event, (data) => {
      try { fn(sock, data); } catch (err) { log('error in', event, err && err.stack || err); }
    });
  }
  sock.on('disconnect', () => { try { onDisconnect(sock); } catch (err) { log('error in disconnect', err && err.stack || err); } });
}

module.exports = {
  routes: {},
  socket,
  // for tests and tools: the durations and the client's hand rules as this server applies them
  TIME, SPEED,
  rules: { num, suit, isJoker, jokerNumOf, calculate, bestGroups, handScore, cardToDiscard, isCardUseful, findShow, arrangeForClient, buildWinningHand, makeShoe },
};
