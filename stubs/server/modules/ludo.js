// Stands in for the Ludo servers: REST at Ludo.GameConstant.BASE_URL (https://node.cardgameserver.example),
// PAYMENT_BASE_URL, node.api.example (sendotp/resendOtp), 203.0.113.20 withdraw, BASE_URL_image, and the
// Ludo socket.io servers (ludo-server.example, ludo.gameserver.example, ludo.cardgameserver.example,
// 203.0.113.10:3003 in tournament mode, game-server.example for Ludo.CheckPreviousGameStatus).
// Empty for now: registers no routes and no socket events.
'use strict';

module.exports = { routes: {} };
