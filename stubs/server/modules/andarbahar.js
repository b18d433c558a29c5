// Stands in for the Andar Bahar betting game: Socket_Controller_andar_bahar's socket.io server
// (https://game-server.example, shared with the other betting games) and GameConstants.andarbahar_socket_url.
// Empty for now: registers no routes and no socket events.
'use strict';

module.exports = { routes: {} };
