// Stands in for the Ludo servers: REST at Ludo.GameConstant.BASE_URL (https://node.cardgameserver.example),
// PAYMENT_BASE_URL (KYC, withdraw), node.api.example (sendotp/resendOtp), 203.0.113.20 (Paytm withdraw),
// TOURNAMENT_BASE_URL (203.0.113.10:3003 REST), BASE_URL_image, FortuneWheelScript's transferamount
// (https://node.gameserver.example, shared with the hub's API), and Facebook's profile pictures
// (graph.facebook.com). Ludo's socket.io servers share these ports (see index.js).
//
// The account API answers from in-memory accounts. Request bodies are Ludo's request classes (LitJson
// JSON: RegistrationData, LoginData, OTPData, UpdateDeviceIdData, UpdateProfileData, UserIdData) or
// WWWForm fields; replies carry the keys RegistrationManager and MainMenuController read. Phone accounts
// get a password and OTPs by SMS: the SMS gateway's stand-in writes each message to the log as
// "SMS to <mobile>: <text>". Social accounts (facebook/google) sign in with their social id.
// The menu API answers from wallets, KYC records, coupons, referrals, game records (the leaderboard is
// made from them), payments and tournaments; three players (mobile 9000000001-3, password secret1-3)
// come seeded with a history, and a fourth without a name (9000000004) with one win. POST /admin/...
// stands in for the admin panel.
'use strict';

const REFER_BONUS = 50; // credited to a referrer when someone signs up with their code
const OTP_SENT = 'OTP is sent on your mobile number, Please verify OTP';

const state = {
  accounts: [],
  nextUserId: 1001,
  maintenance: { maintainance: 'No', maintainanceMsg: 'The game is under maintenance, please come back later.' },
  settings: { spinWheelTimer: '1440' }, // minutes between free spins
  gameVersion: '1.0',
  games: [],       // { userId, tableId, gameType, betValue, isWin, amount, date }: one a player and match
  payments: [],    // { userId, type: Deposit|Withdraw, amount, status, paymentType, orderId, created }
  credits: [],     // { fromUserId, toUserId, referalAmount, referalAmountBy: Signup|SpinWheel|Referral, created }
  referrals: [],   // { referrerId, userId, registerAmount, playGameAmount }
  kyc: {},         // userId -> the getKyc record
  coupons: [{ couponCode: 'LUDO50', discount: 50, claimedBy: [] }, { couponCode: 'FESTIVE100', discount: 100, claimedBy: [] }],
  tournaments: [], // { tournamentId, tournamentTitle, ..., start: Date, ended, players: [{ userId, name, round, roundStatus }] }
  feedback: [],
};

const pad = (n) => String(n).padStart(2, '0');
/** Local time as the client's Convert.ToDateTime and DateTime.Parse read it. */
const stamp = (d = new Date()) => `${d.getFullYear()}-${pad(d.getMonth() + 1)}-${pad(d.getDate())}T${pad(d.getHours())}:${pad(d.getMinutes())}:${pad(d.getSeconds())}`;
const ago = (days) => stamp(new Date(Date.now() - days * 864e5));

const digits = (n) => Array.from({ length: n }, () => Math.floor(Math.random() * 10)).join('');
const isSocial = (loginType) => /^(facebook|google)$/i.test(String(loginType || ''));
const byMobile = (mobile) => state.accounts.find((a) => a.mobile === String(mobile || ''));
const byId = (userId) => state.accounts.find((a) => String(a.userId) === String(userId || ''));
const bySocialId = (socialId) => socialId ? state.accounts.find((a) => a.socialId === String(socialId)) : undefined;
const sms = (mobile, text) => console.log('SMS to ' + mobile + ': ' + text);

function sendOtp(account) {
  account.otp = digits(4);
  sms(account.mobile, 'Your Ludo OTP is ' + account.otp + '.');
}

/** The account as the login, registration and device replies give it (every key the client reads). */
function result(a) {
  return {
    userId: a.userId, name: a.name, mobile: a.mobile, emailId: a.email, socialId: a.socialId,
    referalCode: a.referalCode, mainWallet: String(a.mainWallet), winWallet: String(a.winWallet),
    availableBalance: String(a.mainWallet + a.winWallet), kycStatus: kycOf(a).kyc_status, fbimgPath: a.fbimgPath,
    lastSpinDate: a.lastSpinDate, referredAmt: a.referredAmt,
    totalWin: gamesOf(a).filter((g) => g.isWin).length, totalLoss: gamesOf(a).filter((g) => !g.isWin).length,
  };
}

// ---- handlers -----------------------------------------------------------------------------
function signUp(req, res) {
  const b = req.body;
  const social = isSocial(b.registrationType);
  if (social && bySocialId(b.socialId)) return res.json({ success: 0, message: 'Socialid already exits' });
  if (!social && !/^\d{10,}$/.test(String(b.mobile || ''))) return res.json({ success: 0, message: 'Please enter a valid mobile number' });
  if (byMobile(b.mobile)) return res.json({ success: 0, message: 'Mobile already exist' });
  if (b.email && state.accounts.some((a) => a.email === b.email)) return res.json({ success: 0, message: 'Email already exist' });
  const referrer = b.referalCode ? state.accounts.find((a) => a.referalCode === b.referalCode) : null;
  if (b.referalCode && !referrer) return res.json({ success: 0, message: 'Invalid referral code' });

  const userId = state.nextUserId++;
  const account = {
    userId, name: b.name || '', mobile: String(b.mobile), email: b.email || '', socialId: social ? String(b.socialId) : '',
    registrationType: social ? b.registrationType : 'phone', password: social ? String(b.socialId) : digits(6),
    referalCode: 'LUDO' + userId, verified: social, otp: null, otpLogin: false, deviceId: b.deviceId || '',
    mainWallet: 0, winWallet: 0, referredAmt: 0, fbimgPath: b.fbimgPath || '',
    lastSpinDate: '0000-00-00 00:00:00', playerProgress: '',
  };
  state.accounts.push(account);
  if (referrer) {
    referrer.referredAmt += REFER_BONUS;
    state.referrals.push({ referrerId: referrer.userId, userId, registerAmount: REFER_BONUS, playGameAmount: null }); // null until they play
  }
  if (social) return res.json({ success: 1, message: 'Registration successful, login to continue', result: result(account) });
  account.otp = digits(4);
  sms(account.mobile, 'Your Ludo OTP is ' + account.otp + '. Your password is ' + account.password + '.');
  res.json({ success: 1, message: OTP_SENT, result: result(account) });
}

function login(req, res) {
  const b = req.body;
  const account = isSocial(b.LoginType) ? bySocialId(b.email) : byMobile(b.email);
  if (!account) return res.json({ status: false, message: 'Data not found' });
  const passwordOk = isSocial(b.LoginType) || b.password === account.password || (account.otpLogin && !b.password);
  if (!passwordOk) return res.json({ status: false, message: 'Incorrect email or password' });
  if (!account.verified) return res.json({ status: false, message: 'User Not Verified' });
  if (account.deviceId && b.deviceId !== account.deviceId) return res.json({ status: false, message: 'Device Id not matched' });
  account.deviceId = b.deviceId || '';
  res.json({ status: true, success: 1, message: 'Login successfully', result: result(account) }); // success: the board's re-login reads it
}

function otpVerify(req, res) {
  const account = byMobile(req.body.mobile);
  if (!account || !account.otp || String(req.body.otp) !== account.otp) return res.json({ success: 0, message: 'Invalid OTP' });
  account.otp = null;
  account.verified = true;
  account.otpLogin = true; // from now on a login from this mobile needs no password
  res.json({ success: 1, message: 'Otp Verified successfully', userId: account.userId });
}

// sendotp {userId, mobile}; resendOtp {mobile} (form from node.api.example, JSON from BASE_URL)
function resendOtp(req, res) {
  const account = req.body.userId ? byId(req.body.userId) : byMobile(req.body.mobile);
  if (!account) return res.json({ success: 0, message: 'Invalid User' });
  sendOtp(account);
  res.json({ success: 1, message: OTP_SENT });
}

function forgotPassword(req, res) {
  const account = byMobile(req.body.mobile);
  if (!account || account.registrationType !== 'phone') return res.json({ success: 0, message: 'Mobile number is not registered' });
  account.password = digits(6);
  sms(account.mobile, 'Your new Ludo password is ' + account.password + '.');
  res.json({ success: 1, message: 'Password is sent on your mobile number' });
}

// UpdateDeviceIdData: the account's session moves to the device that asks.
function updateDevice(req, res) {
  const b = req.body;
  const account = isSocial(b.LoginType) ? bySocialId(b.email) : byMobile(b.email);
  if (!account) return res.json({ status: false, message: 'Data not found' });
  if (!isSocial(b.LoginType) && b.password && b.password !== account.password) return res.json({ status: false, message: 'Incorrect email or password' });
  account.deviceId = b.deviceId || '';
  res.json({ status: true, message: 'Device Id updated successfully', result: result(account) });
}

// UpdateProfileData: a new mobile number has to be verified again.
function updateProfile(req, res) {
  const b = req.body;
  const account = byId(b.userId);
  if (!account) return res.json({ success: 0, message: 'Invalid User' });
  const other = byMobile(b.mobile);
  if (other && other !== account) return res.json({ success: 0, message: 'Mobile already exist' });
  if (b.mobile && String(b.mobile) !== account.mobile) {
    account.mobile = String(b.mobile);
    account.verified = false;
  }
  if (b.name) account.name = b.name;
  if (b.email != null) account.email = b.email;
  res.json({ success: 1, message: 'Profile updated successfully' });
}

function updateReferBalance(req, res) {
  const account = byId(req.body.userId);
  if (!account || account.referredAmt <= 0) return res.json({ success: 0, message: 'No refer amount to add' });
  account.mainWallet += account.referredAmt;
  state.credits.push({ fromUserId: 0, toUserId: account.userId, referalAmount: account.referredAmt, referalAmountBy: 'Referral', created: stamp() });
  account.referredAmt = 0;
  res.json({ success: 1, message: 'Refer amount added' });
}

function getPlayerProgress(req, res) {
  const account = byId(req.body.userId);
  if (!account) return res.json({ success: 0, message: 'Data not found' });
  res.json({ success: 1, result: { userId: account.userId, playerProgress: account.playerProgress } });
}

function updatePlayerProgress(req, res) {
  const account = byId(req.body.userId);
  if (!account) return res.json({ success: 0, message: 'Data not found' });
  account.playerProgress = typeof req.body.playerProgress === 'string' ? req.body.playerProgress : JSON.stringify(req.body.playerProgress);
  res.json({ success: 1, message: 'Progress updated' });
}

// FortuneWheelScript posts the prize won {amount, userId, name}: one spin a spin-wheel timer.
function transferAmount(req, res) {
  const account = byId(req.body.userId);
  const amount = Number(req.body.amount);
  if (!account || !(amount >= 0)) return res.json({ success: 0, message: 'Invalid User' });
  if (Date.now() - new Date(account.lastSpinDate).getTime() < Number(state.settings.spinWheelTimer) * 6e4) return res.json({ success: 0, message: 'Next spin is not due yet' });
  account.mainWallet += amount;
  account.lastSpinDate = stamp();
  if (amount > 0) state.credits.push({ fromUserId: 0, toUserId: account.userId, referalAmount: amount, referalAmountBy: 'SpinWheel', created: account.lastSpinDate });
  res.json({ success: 1, message: 'Amount transferred' });
}

// ---- menu: password, KYC, wallet, history, leaderboard, support ------------------------------
const gamesOf = (a) => state.games.filter((g) => g.userId === a.userId);
const mainFirst = (a, amount) => { const fromMain = Math.min(a.mainWallet, amount); a.mainWallet -= fromMain; a.winWallet -= amount - fromMain; };
const coins = (a) => String(a.mainWallet + a.winWallet);

/** The player's KYC record (getKyc's keys), Pending and empty until the admin reviews it. */
function kycOf(a) {
  return state.kyc[a.userId] || (state.kyc[a.userId] = { kyc_status: 'Pending', adharCard_no: '', panCard_no: '', adharFron_img: '',
    adharBack_img: '', pan_img: '', bank_name: '', accno: '', ifsc: '', bank_city: '', acc_holderName: '', is_mobileVerified: 'Yes',
    is_aadharVerified: 'Pending', is_panVerified: 'Pending', is_bankVerified: 'Pending', aadharRejectionReason: '', panRejectionReason: '',
    bankRejectionReason: '' });
}

/** A finished match: the board's server records it; a win goes to the winning wallet. */
function recordGame(userId, tableId, gameType, betValue, isWin, amount, date = stamp()) {
  const a = byId(userId);
  state.games.push({ userId: a.userId, tableId, gameType, betValue, isWin, amount, date });
  if (isWin) a.winWallet += amount;
}

// ChangePasswordData {userId, oldPassword, newPassword, confirmPassword}.
function changePassword(req, res) {
  const a = byId(req.body.userId), b = req.body;
  if (!a || a.password !== b.oldPassword) return res.json({ success: 0, message: 'Old password is incorrect' });
  if (String(b.newPassword || '').length < 6 || b.newPassword !== b.confirmPassword) return res.json({ success: 0, message: 'New password is not valid' });
  a.password = b.newPassword;
  res.json({ success: 1, message: 'Password changed successfully' });
}

// Withdraw {userId, withdrawAmount, paymentType, userMobileNo, orderId} to the bank (PAYMENT_BASE_URL), or
// WithdrawPaytm {userId, withdrawAmount, userMobileNo} (203.0.113.20): from the winning wallet, KYC verified.
function withdraw(req, paymentType) {
  const a = byId(req.body.userId), amount = Number(req.body.withdrawAmount);
  if (!a) return { success: 0, msg: 'Invalid User' };
  if (kycOf(a).kyc_status !== 'Verified') return { success: 0, msg: 'Your KYC is not verified' };
  if (!(amount > 0)) return { success: 0, msg: 'Please enter a valid amount' };
  if (paymentType === 'bank' && amount < 100) return { success: 2, msg: 'Withdraw amount should be greater than or equal 100' };
  if (amount > a.winWallet) return { success: 0, msg: 'You can withdraw up to your winning balance of ' + a.winWallet };
  a.winWallet -= amount;
  state.payments.push({ userId: a.userId, type: 'Withdraw', amount, status: 'Pending', paymentType, orderId: req.body.orderId || '', created: stamp() });
  return { success: 1, msg: 'Withdraw request is sent' };
}

// The transaction form {userId} -> {success, data: [games, credits, payments]} in TransactionRecord's keys; no lists without a record.
function transactions(req, res) {
  const a = byId(req.body.userId);
  if (!a) return res.json({ success: 0, status: false, message: 'Invalid User', data: [] });
  const data = [
    gamesOf(a).map((g) => ({ userId: a.userId, tableId: g.tableId, betvalue: g.isWin ? g.amount : g.betValue, isWin: g.isWin ? 'Win' : 'Loss', created: g.date })),
    state.credits.filter((c) => c.toUserId === a.userId),
    state.payments.filter((p) => p.userId === a.userId).map((p) => ({ userId: p.userId, paymentType: p.paymentType, type: p.type, amount: p.amount, status: p.status, created: p.created })),
  ];
  res.json({ success: 1, status: true, message: '', data: data.some((list) => list.length) ? data : [] });
}

// GetTransactionHistoryData {userId} -> GameRecordSuccess.
function gameHistory(req, res) {
  const a = byId(req.body.userId);
  if (!a) return res.json({ status: false, success: '0', message: 'Invalid User', result: [] });
  res.json({ status: true, success: '1', message: '', result: gamesOf(a).map((g) => ({ userId: a.userId, tableId: g.tableId, gameType: g.gameType,
    betValue: g.betValue, winOrLossAmount: g.amount, isWin: g.isWin ? 'Win' : 'Loss', adminCommition: 10, adminAmount: g.isWin ? Math.round(g.amount / 9) : 0, dateAndTime: g.date })) });
}

// GetRefferHistoryData {userId, type} -> a row a referred player, each with the player's own sign-up bonus.
function referRecord(req, res) {
  const a = byId(req.body.userId);
  if (!a) return res.json({ success: 0, message: 'Invalid User', result: [] });
  const signup = state.credits.filter((c) => c.toUserId === a.userId && c.referalAmountBy === 'Signup').reduce((t, c) => t + c.referalAmount, 0);
  res.json({ success: 1, message: '', result: state.referrals.filter((r) => r.referrerId === a.userId).map((r) => ({ referralUser: byId(r.userId).name,
    referalAmountRegister: r.registerAmount, referalAmountPlayGame: r.playGameAmount, matches: gamesOf(byId(r.userId)).length, singupAmt: signup })) });
}

// GET ?duration=day|week|month -> the players' winnings in that time, most first.
function leaderboard(req, res) {
  const days = { day: 1, week: 7, month: 30 }[req.query.duration];
  if (!days) return res.json({ success: 0, status: false, message: 'Invalid duration', data: [] });
  const since = Date.now() - days * 864e5, won = new Map();
  for (const g of state.games) if (g.isWin && new Date(g.date).getTime() >= since) won.set(g.userId, (won.get(g.userId) || 0) + g.amount);
  res.json({ success: 1, status: true, message: '', data: [...won].sort((x, y) => y[1] - x[1]).map(([userId, winWallet]) => ({ user_name: byId(userId).name, userId, winWallet })) });
}

// CoupanData {userId, couponCode}: once a player, into the main wallet.
function coupon(req, res) {
  const a = byId(req.body.userId), c = state.coupons.find((x) => x.couponCode === String(req.body.couponCode || '').trim().toUpperCase());
  if (!a || !c) return res.json({ status: false, message: 'Invalid coupon code' });
  if (c.claimedBy.includes(a.userId)) return res.json({ status: false, message: 'Coupon already used' });
  c.claimedBy.push(a.userId);
  a.mainWallet += c.discount;
  res.json({ status: true, discount: c.discount, message: 'Coupon applied' });
}

// ---- tournaments (TOURNAMENT_BASE_URL) --------------------------------------------------------
const REGISTRATION_CLOSES = 600; // seconds before the start, as TournamentManager shows it
const byTournament = (id) => state.tournaments.find((t) => t.tournamentId === String(id || ''));

function addTournament(fields) {
  const t = Object.assign({ tournamentId: String(state.tournaments.length + 1), tournamentTitle: 'Ludo Cup', tournamentDescription: 'Win every round to win the cup',
    entryFee: 10, winningPrice: 100, playerLimitInRoom: 4, playerLimitInTournament: 64, commision: 10, tokenMoveTime: 20, rollDiceTime: 10,
    currentRound: 1, gameMode: 'Classic', ended: false, players: [] }, fields);
  state.tournaments.push(t);
  return t;
}

function tournamentList(req, res) {
  res.json({ success: 1, getData: state.tournaments.map((t) => ({ tournamentId: t.tournamentId, tournamentTitle: t.tournamentTitle,
    tournamentDescription: t.tournamentDescription, entryFee: t.entryFee, winningPrice: t.winningPrice, playerLimitInRoom: t.playerLimitInRoom,
    playerLimitInTournament: t.playerLimitInTournament, registerPlayerCount: t.players.length, commision: t.commision, tokenMoveTime: t.tokenMoveTime,
    rollDiceTime: t.rollDiceTime, currentRound: t.currentRound, gameMode: t.gameMode, roundTimer: t.ended ? 'End' : 'Pending',
    startDate: stamp(t.start).slice(0, 10), startTime: stamp(t.start).slice(11) })) });
}

// {userId, tournamentId}: the entry fee is paid from the main wallet first; registration closes before the start.
function tournamentEntry(req, res, register) {
  const a = byId(req.body.userId), t = byTournament(req.body.tournamentId);
  if (!a || !t) return res.json({ success: 0, message: 'Tournament not found' });
  if (t.ended || t.start - Date.now() < REGISTRATION_CLOSES * 1000) return res.json({ success: 0, message: 'Registration is closed' });
  const player = t.players.find((p) => p.userId === a.userId);
  if (register) {
    if (player) return res.json({ success: 0, message: 'You are already registered' });
    if (t.players.length >= t.playerLimitInTournament) return res.json({ success: 0, message: 'Tournament is full' });
    if (a.mainWallet + a.winWallet < t.entryFee) return res.json({ success: 0, message: 'Insufficient balance' });
    mainFirst(a, t.entryFee);
    t.players.push({ userId: a.userId, name: a.name, round: 1, roundStatus: 'Pending' });
  } else {
    if (!player) return res.json({ success: 0, message: 'You are not registered' });
    t.players.splice(t.players.indexOf(player), 1);
    a.mainWallet += t.entryFee;
  }
  res.json({ success: 1, message: register ? 'Registered' : 'Unregistered', coins: coins(a) });
}

/** "M/D/YYYY, h:mm:ss AM", as TournamentManager.ParseDateTime reads it. */
function serverTime() {
  const d = new Date(), h = d.getHours() % 12 || 12;
  return `${d.getMonth() + 1}/${d.getDate()}/${d.getFullYear()}, ${h}:${pad(d.getMinutes())}:${pad(d.getSeconds())} ${d.getHours() < 12 ? 'AM' : 'PM'}`;
}

// ---- seeded players: referrals, games, payments, KYC and tournaments --------------------------
function seed(userId, name, mobile, password, mainWallet, winWallet, referrer) {
  const a = { userId, name, mobile, email: name.toLowerCase() + '@mail.example', socialId: '', registrationType: 'phone', password,
    referalCode: 'LUDO' + userId, verified: true, otp: null, otpLogin: false, deviceId: '', mainWallet, winWallet, referredAmt: 0,
    fbimgPath: '', lastSpinDate: '0000-00-00 00:00:00', playerProgress: '' };
  state.accounts.push(a);
  state.credits.push({ fromUserId: 0, toUserId: userId, referalAmount: 25, referalAmountBy: 'Signup', created: ago(30) });
  if (referrer) state.referrals.push({ referrerId: referrer, userId, registerAmount: REFER_BONUS, playGameAmount: 10 });
  return a;
}
seed(501, 'Asha', '9000000001', 'secret1', 500, 1500);
seed(502, 'Ravi', '9000000002', 'secret2', 100, 0, 501);
seed(503, 'Meera', '9000000003', 'secret3', 50, 0, 501);
seed(504, '', '9000000004', 'secret4', 0, 0); // signed up without a name
Object.assign(kycOf(byId(501)), { kyc_status: 'Verified', bank_name: 'State Bank', accno: '123456789012', ifsc: 'SBIN0001234', bank_city: 'Pune',
  acc_holderName: 'Asha Rao', is_bankVerified: 'Verified', panCard_no: 'ABCDE1234F', is_panVerified: 'Verified' });
for (const [userId, tableId, gameType, betValue, isWin, amount, days] of [[501, 7001, 'Classic', 50, true, 80, 0], [501, 7002, 'Quick', 50, false, 50, 2],
  [501, 7003, 'Classic', 100, true, 150, 10], [502, 7001, 'Classic', 50, true, 40, 0], [502, 7004, 'Quick', 100, true, 200, 3], [503, 7005, 'Classic', 200, true, 300, 20], [504, 7006, 'Classic', 50, true, 100, 3]]) {
  state.games.push({ userId, tableId, gameType, betValue, isWin, amount, date: ago(days) });
}
state.credits.push({ fromUserId: 0, toUserId: 501, referalAmount: 20, referalAmountBy: 'SpinWheel', created: ago(5) },
  { fromUserId: 0, toUserId: 501, referalAmount: 100, referalAmountBy: 'Referral', created: ago(15) });
state.payments.push({ userId: 501, type: 'Deposit', amount: 500, status: 'Success', paymentType: 'UPI', orderId: 'A1001', created: ago(25) },
  { userId: 501, type: 'Withdraw', amount: 200, status: 'Pending', paymentType: 'bank', orderId: 'B1002', created: ago(7) },
  { userId: 501, type: 'Deposit', amount: 300, status: 'Failed', paymentType: 'UPI', orderId: 'A1003', created: ago(4) });
addTournament({ tournamentTitle: 'Daily Ludo Cup', start: new Date(Date.now() + 2 * 36e5) });
addTournament({ tournamentTitle: 'Weekend Championship', entryFee: 50, winningPrice: 500, start: new Date(Date.now() - 864e5), currentRound: 3, ended: true,
  players: [['Asha', 3, 'Win'], ['Ravi', 2, 'Loss'], ['Meera', 1, 'Loss'], ['Dev', 1, 'Loss']].map(([name, round, roundStatus], i) => ({ userId: 501 + i, name, round, roundStatus })) });

// Facebook's profile picture (graph.facebook.com/<id>/picture): a 1x1 PNG for any id.
const PICTURE = Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==', 'base64');

// Only transferamount is Ludo's on the hub's host; the rest of that host is the hub's API (common.js).
const HUB_ORIGIN = /\/\/node\.gameserver\.example$/i;
const ludoApi = (handler) => (req, res) => (HUB_ORIGIN.test(req.origin) ? res.json({ status: false, message: 'not found' }, 404) : handler(req, res));

module.exports = {
  state,
  recordGame,
  routes: {
    'POST /signUp': ludoApi(signUp),
    'POST /login': ludoApi(login),
    'POST /OtpVerify': ludoApi(otpVerify),
    'POST /resendOtp': ludoApi(resendOtp),
    'POST /sendotp': ludoApi(resendOtp),
    'POST /forgotPassword': ludoApi(forgotPassword),
    'POST /updateDevice': ludoApi(updateDevice),
    'POST /updateProfile': ludoApi(updateProfile),
    'POST /updateReferToBalance': ludoApi(updateReferBalance),
    'POST /getplayerProgress': ludoApi(getPlayerProgress),
    'POST /updateplayerProgress': ludoApi(updatePlayerProgress),
    'POST /getMaintainance': ludoApi((req, res) => res.json({ status: true, result: [state.maintenance] })),
    'POST /getSettings': ludoApi((req, res) => res.json({ status: true, result: [state.settings] })),
    'POST /getGameVersion': ludoApi((req, res) => res.json({ status: true, result: [{ version: state.gameVersion }] })),
    // The admin panel's stand-in: switches the maintenance gate {maintainance: "Yes"|"No", maintainanceMsg}.
    'POST /admin/maintainance': ludoApi((req, res) => { Object.assign(state.maintenance, req.body); res.json({ status: true, result: [state.maintenance] }); }),
    'POST /transferamount': transferAmount,
    'POST /changePassword': ludoApi(changePassword),
    'POST /index.php/Kyc/getKyc': ludoApi((req, res) => { const a = byId(req.body.userId); res.json(a ? { success: 1, data: kycOf(a) } : { success: 0, msg: 'Invalid User' }); }),
    'POST /index.php/Withdraw/addWithdrawAmount': ludoApi((req, res) => res.json(Object.assign({ status: true }, withdraw(req, req.body.paymentType === 'paytm' ? 'paytm' : 'bank')))),
    'POST /lk/PhpApis/index.php/Withdraw/addWithdrawAmount': ludoApi((req, res) => { const r = withdraw(req, 'paytm'); res.json(Object.assign({ status: r.success === 1 }, r)); }),
    'POST /transition': ludoApi(transactions),
    'POST /getGameHistory': ludoApi(gameHistory),
    'POST /myReferrRecord': ludoApi(referRecord),
    'GET /rummyleaderboard': ludoApi(leaderboard),
    'POST /getCoupons': ludoApi(coupon),
    'POST /getSpinPrices': ludoApi((req, res) => res.json({ status: true, result: [0, 5, 0, 10, 0, 5, 0, 15, 0, 5, 0, 20].map((value) => ({ value })) })),
    'POST /support': ludoApi((req, res) => {
      if (!byId(req.body.userId) || !req.body.message) return res.json({ success: 0, message: 'Please write your feedback' });
      state.feedback.push({ userId: req.body.userId, title: req.body.title, message: req.body.message, created: stamp() });
      res.json({ success: 1, message: 'Thank you, we will get back to you soon' });
    }),
    'POST /getTournaments': ludoApi(tournamentList),
    'POST /getTournamentListByUserId': ludoApi((req, res) => res.json({ success: 1, result: state.tournaments.flatMap((t) => t.players
      .filter((p) => String(p.userId) === String(req.body.userId)).map((p) => ({ tournamentId: t.tournamentId, round: p.round, roundStatus: p.roundStatus }))) })),
    'POST /tournamentRegistration': ludoApi((req, res) => tournamentEntry(req, res, true)),
    'POST /tournamentUnRegistration': ludoApi((req, res) => tournamentEntry(req, res, false)),
    // {tournamentId} -> a row a player and round reached: round 1 lists the participants, the last the winner.
    'POST /getTournamentUsers': ludoApi((req, res) => {
      const t = byTournament(req.body.tournamentId);
      if (!t || !t.ended) return res.json({ success: 0, message: 'Tournament is not over' });
      res.json({ success: 1, response: t.players.flatMap((p) => Array.from({ length: p.round }, (_, i) => ({ round: i + 1, name: p.name }))) });
    }),
    'POST /getCurrentTime': ludoApi((req, res) => res.send(serverTime())),
    // The admin panel's stand-in: reviews a player's KYC {userId, kyc_status, bank_name, accno, ...}.
    'POST /admin/kyc': ludoApi((req, res) => {
      const { userId, ...fields } = req.body, a = byId(userId);
      if (!a) return res.json({ status: false, message: 'Invalid User' });
      res.json({ status: true, result: Object.assign(kycOf(a), fields) });
    }),
    // ... and sets up a tournament {tournamentId?, startsIn: seconds, tournamentTitle, entryFee, ...}; with a known id it reschedules it.
    'POST /admin/tournament': ludoApi((req, res) => {
      const { startsIn, ...fields } = req.body, start = new Date(Date.now() + Number(startsIn || 0) * 1000);
      const t = byTournament(fields.tournamentId);
      res.json({ status: true, result: t ? Object.assign(t, fields, { start }) : addTournament(Object.assign(fields, { start })) });
    }),
    'GET /:socialId/picture': ludoApi((req, res) => res.send(PICTURE, 'image/png')),
  },
};
