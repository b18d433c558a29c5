// Stands in for the Dragon vs Tiger betting game's socket.io server: GameConstants.dragon_vs_tiger_socket_url,
// which Dragon_socket_controller connects to. The round of betting.js with one card each for Dragon and Tiger
// (winCardNo [dragon, tiger], card indexes 1..52): the higher rank wins, equal ranks are a tie (type 1 Dragon,
// 2 Tiger, 3 Tie; Dragon and Tiger return double, Tie nine times). Last results: lastWinnings [{ winningTypeText }].
'use strict';
const { server: betting, deck, rank } = require('./betting');

function deal() {
  const [dragon, tiger] = deck();
  const type = rank(dragon) > rank(tiger) ? 1 : rank(dragon) < rank(tiger) ? 2 : 3;
  return { type, steps: [['winCardNo', [dragon, tiger]]], entry: { winningTypeText: ['Dragon', 'Tiger', 'Tie'][type - 1] } };
}

module.exports = betting({ prefix: 'DT', odds: { 1: 2, 2: 2, 3: 9 }, step: 1000, deal, last: (history) => [['lastWinnings', history.map((h) => h.entry)]] });
