// Stands in for the 7 Up Down betting game's socket.io server: GameConstants._7updown_socket_url, which
// socket_controller_7updown connects to. The round of betting.js with two dice (winDiceNo [d1, d2]): a sum below
// seven wins type 1 (Down, double), seven type 2 (five times), above seven type 3 (Up, double).
// Last results: lastWinnings [{ isAndar }] holding the winning type.
'use strict';
const { server: betting, random } = require('./betting');

function deal() {
  const dice = [random(6) + 1, random(6) + 1];
  const type = dice[0] + dice[1] < 7 ? 1 : dice[0] + dice[1] === 7 ? 2 : 3;
  return { type, steps: [['winDiceNo', dice]], entry: { isAndar: String(type) } };
}

module.exports = betting({ prefix: 'UD', odds: { 1: 2, 2: 5, 3: 2 }, step: 1000, deal, last: (history) => [['lastWinnings', history.map((h) => h.entry)]] });
