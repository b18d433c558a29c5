// Stands in for the Dragon vs Tiger betting game: Dragon_socket_controller's socket.io server
// (https://game-server.example, shared with the other betting games) and GameConstants.dragon_vs_tiger_socket_url.
// Empty for now: registers no routes and no socket events.
'use strict';

module.exports = { routes: {} };
