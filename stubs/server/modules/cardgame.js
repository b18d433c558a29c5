// Stands in for the card game (rummy) socket server: the socket.io endpoint of https://node.cardgame.example
// (CheckPreviousGameStatus: userReconnect -> userReconnectMsg) and GameConstants.Rummy_socket_url
// (https://rummy.gameserver.example). Empty for now: registers no routes and no socket events.
'use strict';

module.exports = { routes: {} };
