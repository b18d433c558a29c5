// Stands in for the 7 Up Down betting game: socket_controller_7updown's socket.io server
// (https://game-server.example, shared with the other betting games) and GameConstants._7updown_socket_url.
// Empty for now: registers no routes and no socket events.
'use strict';

module.exports = { routes: {} };
