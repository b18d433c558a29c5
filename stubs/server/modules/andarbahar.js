// Stands in for the Andar Bahar betting game's socket.io server: GameConstants.andarbahar_socket_url, which
// Socket_Controller_andar_bahar connects to. The round of betting.js with the joker (TrumpCard) and the cards
// dealt to Andar (andarCard) and Bahar (baharCard) in turn, each event the whole side so far, until a card
// matches the joker's rank: that side wins (type 1 Andar, 2 Bahar; a winning bet returns double).
// Last results: lastWinnings [{ isAndar }] and lastTrumpCards [{ lastTrump }] (the last ten jokers).
'use strict';
const { server: betting, deck, rank } = require('./betting');

function deal() {
  const cards = deck();
  const joker = cards.pop();
  const trump = { cardIndexNo: joker, cardNo: rank(joker) };
  const steps = [['TrumpCard', trump]], sides = [[], []];
  for (let i = 0; ; i++) {
    const card = cards.pop();
    sides[i % 2].push({ cardIndexNo: card, cardNo: rank(card) });
    steps.push([i % 2 ? 'baharCard' : 'andarCard', sides[i % 2].slice()]);
    if (rank(card) === rank(joker)) return { type: i % 2 + 1, steps, trump, entry: { isAndar: i % 2 ? '0' : '1' } };
  }
}

module.exports = betting({
  prefix: 'AB', odds: { 1: 2, 2: 2 }, step: 200, deal,
  last: (history) => [['lastWinnings', history.map((h) => h.entry)], ['lastTrumpCards', history.slice(-10).map((h) => ({ lastTrump: h.trump }))]],
});
