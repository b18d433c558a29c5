// Stands in for the Teen Patti server: REST under TestSocketIO.myIp (/api/auth/..., /api/payment, /api/history,
// /api/withdraw, /getBoots; http://cardgame.example:5000 by the BuyCoins page) and the SocketIO_tp socket at
// GameConstants.teenpatti_socket_url (gameserver.example). Empty for now: registers no routes and no socket events.
'use strict';

module.exports = { routes: {} };
