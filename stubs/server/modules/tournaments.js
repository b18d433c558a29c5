// Stands in for the tournament servers: GameConstants.TOURNAMAMENT_URL (http://203.0.113.10:3032/, GAME_URLS 31-36)
// and Ludo.GameConstant.TOURNAMENT_BASE_URL (http://203.0.113.10:3003, GAME_URLS 32-38).
// Empty for now: registers no routes and no socket events.
'use strict';

module.exports = { routes: {} };
