// Stands in for the card game's (Rummy) room list: WebServices sends RequestType.GetRummyRooms as a JSON POST to
// GameConstants.GAME_URLS[10] (https://node.gameserver.example/getrummyrooms); the hub's menu picks a room from
// the answer and SocketController's joinRoom sends its roomId, playersCount, values, gameType and gameOrPoint to
// the card-game server (modules/cardgame.js). Answer: {"status": true, "result": [room...]}, a room having exactly
// the fields of src/RoomData.cs, enums as their numbers:
//   roomId, gameMode (GameMode ONLINE 0, OFFLINE 1, PLAY_WITH_FRIENDS 2), gameType (GameType POINT 0, POOL 1,
//   BEST_OF 2), gameOrPoint (Points: the most points a deal costs, 80; Pool: the elimination score, 101 or 201;
//   Best-of: the number of deals), playersCount ("2".."6"), isDropAvailable, values (Points: coins a point;
//   Pool and Best-of: the entry), currentRound, tournamentRemainingTime.
// The body is not read: every request gets every room. Any method is answered (the client POSTs).
'use strict';

const ONLINE = 0, OFFLINE = 1;
const POINT = 0, POOL = 1, BEST_OF = 2;

function room(roomId, gameMode, gameType, gameOrPoint, playersCount, values, isDropAvailable = true) {
  return { roomId, gameMode, gameType, gameOrPoint, playersCount: String(playersCount), isDropAvailable, values: String(values),
    currentRound: 0, tournamentRemainingTime: '' };
}

const ROOMS = [
  room('rummy-point-2', ONLINE, POINT, 80, 2, 1),
  room('rummy-point-6', ONLINE, POINT, 80, 6, 5),
  room('rummy-pool101-2', ONLINE, POOL, 101, 2, 50),
  room('rummy-pool201-6', ONLINE, POOL, 201, 6, 100),
  room('rummy-bestof2-2', ONLINE, BEST_OF, 2, 2, 25, false),
  room('rummy-bestof3-6', ONLINE, BEST_OF, 3, 6, 50, false),
  room('rummy-offline-2', OFFLINE, POINT, 80, 2, 0), // against the computer: SocketController does not connect
];

module.exports = {
  ROOMS,
  routes: {
    '* /getrummyrooms': (req, res) => res.json({ status: true, result: ROOMS }),
  },
};
