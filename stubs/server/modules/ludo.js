// Stands in for the Ludo servers: REST at Ludo.GameConstant.BASE_URL (https://node.cardgameserver.example),
// PAYMENT_BASE_URL, node.api.example (sendotp/resendOtp), 203.0.113.20 withdraw, BASE_URL_image,
// FortuneWheelScript's transferamount (https://node.gameserver.example, shared with the hub's API), and
// the Ludo socket.io servers (ludo-server.example, ludo.gameserver.example, ludo.cardgameserver.example,
// 203.0.113.10:3003 in tournament mode, game-server.example for Ludo.CheckPreviousGameStatus), and
// Facebook's profile pictures (graph.facebook.com).
//
// The account API answers from in-memory accounts. Request bodies are Ludo's request classes (LitJson
// JSON: RegistrationData, LoginData, OTPData, UpdateDeviceIdData, UpdateProfileData, UserIdData) or
// WWWForm fields; replies carry the keys RegistrationManager and MainMenuController read. Phone accounts
// get a password and OTPs by SMS: the SMS gateway's stand-in writes each message to the log as
// "SMS to <mobile>: <text>". Social accounts (facebook/google) sign in with their social id.
'use strict';

const REFER_BONUS = 50; // credited to a referrer when someone signs up with their code
const OTP_SENT = 'OTP is sent on your mobile number, Please verify OTP';

const state = {
  accounts: [],
  nextUserId: 1001,
  maintenance: { maintainance: 'No', maintainanceMsg: 'The game is under maintenance, please come back later.' },
  settings: { spinWheelTimer: '1440' }, // minutes between free spins
  gameVersion: '1.0',
};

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
    availableBalance: String(a.mainWallet + a.winWallet), kycStatus: a.kycStatus, fbimgPath: a.fbimgPath,
    lastSpinDate: a.lastSpinDate, referredAmt: a.referredAmt, totalWin: a.totalWin, totalLoss: a.totalLoss,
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
    mainWallet: 0, winWallet: 0, referredAmt: 0, kycStatus: 'Pending', fbimgPath: b.fbimgPath || '',
    lastSpinDate: '0000-00-00 00:00:00', totalWin: 0, totalLoss: 0, playerProgress: '',
  };
  state.accounts.push(account);
  if (referrer) referrer.referredAmt += REFER_BONUS;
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
  account.otpLogin = false;
  res.json({ status: true, success: 1, message: 'Login successfully', result: result(account) }); // success: the board's re-login reads it
}

function otpVerify(req, res) {
  const account = byMobile(req.body.mobile);
  if (!account || !account.otp || String(req.body.otp) !== account.otp) return res.json({ success: 0, message: 'Invalid OTP' });
  account.otp = null;
  account.verified = true;
  account.otpLogin = true; // the next login from this mobile needs no password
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

// FortuneWheelScript posts the prize won {amount, userId, name}.
function transferAmount(req, res) {
  const account = byId(req.body.userId);
  const amount = Number(req.body.amount);
  if (!account || !(amount >= 0)) return res.json({ success: 0, message: 'Invalid User' });
  account.mainWallet += amount;
  account.lastSpinDate = new Date().toISOString().replace('T', ' ').slice(0, 19);
  res.json({ success: 1, message: 'Amount transferred' });
}

// Facebook's profile picture (graph.facebook.com/<id>/picture): a 1x1 PNG for any id.
const PICTURE = Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==', 'base64');

// Only transferamount is Ludo's on the hub's host; the rest of that host is the hub's API (common.js).
const HUB_ORIGIN = /\/\/node\.gameserver\.example$/i;
const ludoApi = (handler) => (req, res) => (HUB_ORIGIN.test(req.origin) ? res.json({ status: false, message: 'not found' }, 404) : handler(req, res));

module.exports = {
  state,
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
    'GET /:socialId/picture': ludoApi((req, res) => res.send(PICTURE, 'image/png')),
  },
};
