// Stands in for the Teen Patti server: REST under TestSocketIO.myIp (http://cardgame.example:5000: /api/auth/...,
// /getBoots, /api/payment, /api/withdraw, /api/history) and the SocketIO_tp socket at
// GameConstants.teenpatti_socket_url (gameserver.example). Accounts, boots, payments, withdrawals and the lobby's
// rooms are kept in memory; one account comes seeded with a history. Replies are the shapes the client reads:
// RegisterData {success, token, data, paymentLink, error}, BetCoin.responcebets {status, message, result}, and
// {success, data} lists read with JSONObject. The payment page takes no payment: a deposit stays pending.
// Socket events sent are named after the client's handlers: OnJoinUser, OnDisconnectUser, SetActiveUsers, showErr.
'use strict';
const crypto = require('crypto');

const hex = (n) => crypto.randomBytes(n).toString('hex');
const now = () => new Date().toISOString();

// ---- seeded state -------------------------------------------------------------------------
const accounts = [];
function addAccount(fields) {
  const a = Object.assign({ _id: hex(12), name: '', email: '', mobile: '', password: '', deviceId: '', facebookId: '',
    profilePic: '', avtarId: 1, totalGamesPlayed: 0, won: 0, loss: 0, music: 1, sound: 1, vibration: 1, amount: 0,
    token: hex(16), createdAt: now() }, fields);
  accounts.push(a);
  return a;
}
const asha = addAccount({ name: 'Asha', email: 'asha@example.com', mobile: '9876543210', password: 'asha1234', avtarId: 2,
  totalGamesPlayed: 12, won: 7, loss: 5, amount: 2500 });

const payments = [
  { _id: hex(12), user: asha._id, amount: 500, orderId: 'order_1001', status: 'success', createdAt: '2024-05-01T10:00:00.000Z' },
];
const withdraws = [
  { _id: hex(12), user: asha._id, amount: 300, status: 'pending', createdAt: '2024-05-03T09:30:00.000Z' },
  { _id: hex(12), user: asha._id, amount: 200, status: 'cancel', createdAt: '2024-05-02T18:15:00.000Z' },
];
const history = [
  { _id: hex(12), user: asha._id, roomPrice: 5, amount: 40, result: 'won', createdAt: '2024-05-01T11:00:00.000Z' },
];

// Boots by game type (bm_gametype: 1 Normal, 2 AK47, 3 Muflis, 4 Joker).
const boots = [];
for (const [type, amounts] of [[1, [1, 5, 10, 50, 100]], [2, [5, 10, 50]], [3, [10, 50]], [4, [1, 10, 100]]]) {
  for (const amt of amounts) {
    boots.push({ bm_id: boots.length + 1, bm_amount: amt, bm_maxpot: amt * 1024, bm_startbuyin: amt * 10, bm_maxchal: amt * 128, bm_gametype: type });
  }
}

const rooms = [];

// ---- helpers ------------------------------------------------------------------------------
function profile(a) {
  const { password, token, facebookId, ...data } = a;
  return data;
}
const signedIn = (res, a) => res.json({ success: true, token: a.token, data: profile(a) });
const failed = (res, error, status = 200) => res.json({ success: false, error }, status);

function bearer(value) {
  const m = /^Bearer\s+(.+)$/i.exec(value || '');
  return m ? accounts.find((a) => a.token === m[1].trim()) : undefined;
}

// A route for a signed-in account: 401 without a token the server gave.
const authed = (handler) => (req, res) => {
  const a = bearer(req.headers.authorization);
  if (!a) return failed(res, 'Not authorized to access this route', 401);
  return handler(req, res, a);
};

const ofUser = (list, a) => list.filter((x) => x.user === a._id).sort((x, y) => y.createdAt.localeCompare(x.createdAt));

// ---- socket -------------------------------------------------------------------------------
function activeUsers(io) {
  return [...io.sockets.sockets.values()].map((s) => s.data.account && s.data.account.facebookId).filter(Boolean).join(',');
}

function join(socket, io, data, type) {
  const boot = boots.find((b) => b.bm_id === Number(data && data.mybootId));
  if (!boot) return socket.emit('showErr', 'This table is not available');
  const userId = String(data.token);
  const a = accounts.find((x) => x._id === userId);
  let room = rooms.find((r) => r.bootId === boot.bm_id && r.type === type && Object.keys(r.users).length < 5);
  if (!room) {
    room = { id: 'room_' + hex(6), bootId: boot.bm_id, type, users: {} };
    rooms.push(room);
  }
  const taken = Object.values(room.users).map((u) => u.seatNo);
  const seatNo = [0, 1, 2, 3, 4].find((s) => !taken.includes(s));
  room.users[userId] = { name: a ? a.name : 'Player ' + userId, avtarId: a ? a.avtarId : 1, roomId: room.id, seatNo };
  socket.data.seat = { room, userId };
  socket.join(room.id);
  io.to(room.id).emit('OnJoinUser', room.users);
}

module.exports = {
  state: { accounts, boots, payments, withdraws, rooms },
  routes: {
    // Register: name, email, mobile, password, deviceId.
    'POST /api/auth': (req, res) => {
      const b = req.body || {};
      if (!b.name || !b.email || !b.password) return failed(res, 'Please add a name, an email and a password');
      if (String(b.password).length < 6) return failed(res, 'Password must be at least 6 characters');
      if (accounts.some((a) => a.email.toLowerCase() === String(b.email).toLowerCase())) return failed(res, 'Duplicate field value entered');
      signedIn(res, addAccount({ name: b.name, email: b.email, mobile: b.mobile || '', password: b.password, deviceId: b.deviceId || '' }));
    },
    'POST /api/auth/login': (req, res) => {
      const b = req.body || {};
      if (!b.email || !b.password) return failed(res, 'Please provide an email and password');
      const a = accounts.find((x) => x.email.toLowerCase() === String(b.email).toLowerCase());
      if (!a || a.password !== b.password) return failed(res, 'Invalid credentials');
      signedIn(res, a);
    },
    // Facebook sign-in: the account with that facebookId (or email), made on first use.
    'POST /api/auth/facebook': (req, res) => {
      const b = req.body || {};
      if (!b.facebookId) return failed(res, 'Please provide a facebookId');
      let a = accounts.find((x) => x.facebookId === b.facebookId) || (b.email && accounts.find((x) => x.email === b.email));
      if (!a) a = addAccount({ name: b.name || '', email: b.email || '', deviceId: b.deviceId || '' });
      Object.assign(a, { facebookId: b.facebookId, profilePic: b.profilePic || a.profilePic });
      signedIn(res, a);
    },
    'GET /api/auth/me': authed((req, res, a) => res.json({ success: true, data: profile(a) })),
    'PUT /api/auth/updatedetails': authed((req, res, a) => {
      const b = req.body || {};
      if (b.name) a.name = String(b.name);
      for (const k of ['music', 'sound', 'vibration', 'avtarId']) if (b[k] !== undefined && !isNaN(Number(b[k]))) a[k] = Number(b[k]);
      res.json({ success: true, data: profile(a) });
    }),
    'PUT /api/auth/updatepassword': authed((req, res, a) => {
      const b = req.body || {};
      if (a.password !== b.currentPassword) return failed(res, 'Password is incorrect', 401);
      if (!b.newPassword || String(b.newPassword).length < 6) return failed(res, 'Password must be at least 6 characters', 400);
      a.password = String(b.newPassword);
      signedIn(res, a);
    }),
    'POST /getBoots': (req, res) => res.json({ status: true, message: 'Boot list', result: boots }),
    // A deposit order: stays pending, since the payment page takes no payment.
    'POST /api/payment': authed((req, res, a) => {
      const amount = Number((req.body || {}).amount);
      if (!(amount > 0)) return failed(res, 'Please add an amount');
      const p = { _id: hex(12), user: a._id, amount, orderId: 'order_' + hex(4), status: 'pending', createdAt: now() };
      payments.push(p);
      res.json({ success: true, paymentLink: req.origin + '/api/payment?amount=' + amount + '&id=' + a._id + '&order=' + p.orderId, data: p });
    }),
    'GET /api/payment': (req, res) => res.send('<p>Payment page stand-in: no payment is taken; the order stays pending.</p>', 'text/html'),
    'GET /api/payment/view': authed((req, res, a) => res.json({ success: true, data: ofUser(payments, a) })),
    'GET /api/withdraw': authed((req, res, a) => res.json({ success: true, data: ofUser(withdraws, a) })),
    'GET /api/history': authed((req, res, a) => res.json({ success: true, userHistory: ofUser(history, a) })),
  },
  socket(socket, io) {
    socket.on('join', (data) => join(socket, io, data, 'normal'));
    socket.on('joinVariation', (data) => join(socket, io, data, String(data && data.v_type)));
    socket.on('addFriendsList', (data) => {
      socket.data.account = bearer(data && data.token);
      io.emit('SetActiveUsers', activeUsers(io));
    });
    socket.on('disconnect', () => {
      const seat = socket.data.seat;
      if (seat) {
        delete seat.room.users[seat.userId];
        io.to(seat.room.id).emit('OnDisconnectUser', { data: seat.userId });
      }
      if (socket.data.account) io.emit('SetActiveUsers', activeUsers(io));
    });
  },
};
