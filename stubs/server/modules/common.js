// Stands in for the common API / card-game node API (https://node.cardgame.example and the other
// hosts SERVERS in index.js gives it): the hub's start requests of GlobalGameManager.Start,
// getClub_List() -> POST /getclubs and showbanners() -> GET /getbannerapi, both parsed with
// Newtonsoft (JsonConvert), plus the banner images their replies point at; and the account, profile
// and wallet API of the hub's menu screens (GameConstants.GAME_URLS by RequestType, the KYC and
// withdraw pages, avatar upload), answering from in-memory accounts, wallets, KYC records, coupons
// and ledgers. The SMS gateway is a stand-in too: a text sent to a mobile number is logged and kept
// in that number's inbox, GET /sms/:mobile.
'use strict';
const zlib = require('zlib');

// ---- PNG ----------------------------------------------------------------------------------
const CRC_TABLE = Array.from({ length: 256 }, (_, n) => {
  let c = n;
  for (let k = 0; k < 8; k++) c = c & 1 ? 0xedb88320 ^ (c >>> 1) : c >>> 1;
  return c >>> 0;
});
function crc32(buf) {
  let c = 0xffffffff;
  for (const b of buf) c = CRC_TABLE[(c ^ b) & 0xff] ^ (c >>> 8);
  return (c ^ 0xffffffff) >>> 0;
}
function chunk(type, data) {
  const len = Buffer.alloc(4); len.writeUInt32BE(data.length);
  const body = Buffer.concat([Buffer.from(type, 'ascii'), data]);
  const crc = Buffer.alloc(4); crc.writeUInt32BE(crc32(body));
  return Buffer.concat([len, body, crc]);
}
/** An 8-bit RGB PNG of width x height, left half colour a, right half colour b. */
function makePng(width, height, a, b) {
  const ihdr = Buffer.alloc(13);
  ihdr.writeUInt32BE(width, 0); ihdr.writeUInt32BE(height, 4);
  ihdr[8] = 8; ihdr[9] = 2; ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
  const raw = Buffer.alloc(height * (1 + width * 3));
  for (let y = 0; y < height; y++) {
    const row = y * (1 + width * 3);
    raw[row] = 0; // filter: none
    for (let x = 0; x < width; x++) (x < width / 2 ? a : b).forEach((v, i) => { raw[row + 1 + x * 3 + i] = v; });
  }
  return Buffer.concat([Buffer.from([0x89, 0x50, 0x4e, 0x47, 0x0d, 0x0a, 0x1a, 0x0a]),
    chunk('IHDR', ihdr), chunk('IDAT', zlib.deflateSync(raw)), chunk('IEND', Buffer.alloc(0))]);
}

// ---- seeded state -------------------------------------------------------------------------
const images = {}; // file name -> PNG bytes, served under /uploads/banners/
const banners = [
  { banner_id: 1, file: 'banner1.png', banner_tt: 'Welcome bonus', png: makePng(4, 2, [220, 40, 40], [250, 200, 40]) },
  { banner_id: 2, file: 'banner2.png', banner_tt: 'Daily tournament', png: makePng(6, 3, [40, 120, 220], [240, 240, 240]) },
  { banner_id: 3, file: 'banner3.png', banner_tt: 'Refer and earn', png: makePng(8, 4, [40, 170, 80], [20, 20, 20]) },
];
for (const b of banners) images[b.file] = b.png;

// Club_responce_data (GlobalGameManager.cs) lists every field below; PlayerProfileManager also reads
// `id` and `name` of a club (club_list.Find(x => x.id == clubid).name), so those come too.
function club(id, name, chips) {
  return {
    id: String(id), name,
    user_id: id, username: name, email: 'club' + id + '@clubs.local', facebook_id: '', google_id: '', mobile: null,
    date_of_birth: '', gender: '', level: 1, number_of_win: 0, register: 1, register_bonus: '0', register_bonus_status: '0',
    refral_code: '', my_refral_code: 'CLUB' + id, refral_cash_enable: 0, refral_cash_enable_by: '', refral_status: 0,
    refral_bonus: '0', refral_bonus_by: '', referrals_by: '', otp: null, registration_otp: null, is_activated: 1,
    forget_password: '', device_id: '', token: '', token_expiry: '', argomodule_token: '', reset_password_code: '',
    chips: String(chips), user_name: name, user_login_status: 0, user_update_date: '2024-01-01 00:00:00', no_of_club: 1,
    agent_id: String(id), basic_profile: '', social_id: null, login_with: 0, avatar: '0', device_type: null,
    device_model: '', device_osversion: '', device_location: null, ip: '127.0.0.1', hand_strength: '', max_wining_streak: 0,
    cut_percentage: 5.0, reg_free_deposit_check: 0, none_user: 0, Promocode: '', emailverify: 0, phoneno: '', dob: '',
    five_card_chips: '0', top_card_collection: null, daily_streak_amount: null, tounament_ticket: '0', level_userid: null,
    game_player_type: null, placed_orders: '0', PanCard: '', Adhaar: '', is_rek_available: '0', last_scratch_card_date: 0,
    profile_pic_uploaded: '0', date_of_registration: '2024-01-01', diamond_count: '0', win_per: null, total_won_bigbang: 0,
    league_id: null, proficiency_type: null, referal_amount: '0', referal_code: 'CLUB' + id, fcm_token: '',
  };
}
const clubs = [club(1, 'Royal Club', 50000), club(2, 'Diamond Club', 25000), club(3, 'Ace Club', 10000)];

// ---- accounts, wallets, KYC, coupons, ledgers ----------------------------------------------
const pad = (n) => String(n).padStart(2, '0');
const stamp = (d = new Date()) => `${d.getFullYear()}-${pad(d.getMonth() + 1)}-${pad(d.getDate())} ${pad(d.getHours())}:${pad(d.getMinutes())}:${pad(d.getSeconds())}`;
const ago = (days) => stamp(new Date(Date.now() - days * 864e5));
const since = (text) => Date.now() - new Date(text.replace(' ', 'T')).getTime();

function account(userId, userName, mobile, password, mainWallet, winWallet, referredBy) {
  return { userId, userName, emailId: userName.toLowerCase() + '@mail.example', mobile, password, countryName: 'India',
    socialId: '', userProfile: '', referalCode: userName.toUpperCase() + userId, referredBy, mainWallet, winWallet,
    club_id: '1', lastSpinDate: '', blocked: false, created: ago(30) };
}
const accounts = [
  account(101, 'Asha', '9876500001', 'secret1', 500, 250, ''),
  account(102, 'Ravi', '9876500002', 'secret2', 300, 400, 'ASHA101'),
  account(103, 'Meera', '9876500003', 'secret3', 100, 0, 'ASHA101'),
  account(104, 'Kiran', '9876500004', 'secret4', 0, 0, ''),
  account(105, 'Dev', '9876500005', 'secret5', 200, 0, ''),
  account(106, 'Neha', '9876500006', 'secret6', 50, 10, ''),
  account(107, 'Sara', '9876500007', 'secret7', 100, 0, ''),
  account(108, 'Tara', '9876500008', 'secret8', 300, 100, ''),
];
accounts[0].lastSpinDate = ago(5);
const bank = (accno, acc_holderName, ifsc, bank_name, bank_city, is_bankVerified) => ({ adharCard_no: '', is_aadharVerified: '',
  panCard_no: '', is_panVerified: '', accno, acc_holderName, ifsc, bank_name, bank_city, is_bankVerified, kyc_status: 'Pending' });
const kyc = {
  101: Object.assign(bank('123456789012', 'Asha Rao', 'SBIN0001234', 'State Bank', 'Pune', 'Verified'),
    { adharCard_no: '123412341234', is_aadharVerified: 'Verified', panCard_no: 'ABCDE1234F', is_panVerified: 'Pending' }),
  102: bank('998877665544', 'Ravi Kumar', 'HDFC0004321', 'HDFC Bank', 'Delhi', 'Verified'),
};
const coupons = [
  { code: 'WELCOME50', amount: 50, expires: ago(-30), claimedBy: [] },
  { code: 'DIWALI100', amount: 100, expires: ago(10), claimedBy: [] },
];
const prizes = [10, 20, 5, 50, 15, 100, 25, 5, 15, 30, 10, 40, 75, 10, 200];
// Ledgers: played games, credits from other users or the house (fromUserId 0), deposits and withdrawals.
const games = [
  { userId: 101, tableId: 5701, gameType: 'Points', betValue: 10, isWin: true, amount: 80, date: ago(3) },
  { userId: 101, tableId: 5702, gameType: 'Pool', betValue: 20, isWin: false, amount: 20, date: ago(2) },
  { userId: 101, tableId: 5703, gameType: 'Deals', betValue: 5, isWin: true, amount: 45, date: ago(1) },
];
const credits = accounts.map((a) => ({ fromUserId: 0, toUserId: a.userId, referalAmount: 25, referalAmountBy: 'Signup', created: a.created }))
  .concat([102, 103].map((id, i) => ({ fromUserId: id, toUserId: 101, referalAmount: 50, referalAmountBy: 'Referral', created: ago(20 - i) })))
  .concat([{ fromUserId: 0, toUserId: 101, referalAmount: 20, referalAmountBy: 'SpinWheel', created: accounts[0].lastSpinDate }]);
const payments = [{ userId: 101, type: 'Deposit', amount: 500, status: 'Success', orderId: 'DP1001', paymentType: 'UPI', created: ago(25) }];
const otps = {};   // mobile -> code sent and not yet used
const resets = {}; // userId -> true once the code is verified, until the new password is set
const inbox = {};  // mobile -> texts the SMS stand-in delivered

const log = (...parts) => console.log(parts.join(' '));
const user = (id) => accounts.find((a) => String(a.userId) === String(id));
const sms = (mobile, text) => { (inbox[mobile] = inbox[mobile] || []).push(text); log('[sms]', mobile + ':', text); };
function saveImage(req, a, file) {
  images['profile/' + a.userId + '.png'] = file.data;
  a.userProfile = req.origin.replace(/\/+$/, '') + '/uploads/profile/' + a.userId + '.png';
  return a.userProfile;
}

// ---- routes -------------------------------------------------------------------------------
module.exports = {
  state: { clubs, banners, accounts, kyc, coupons, games, credits, payments },
  user,
  routes: {
    // LoginData { email, password, LoginType, deviceId }: "phone" logins send the mobile number (or
    // email id) and password, others the social id in both. Read by PlayerProfileManager,
    // MainMenuController, RegistationController and FortuneWheelScript (lastSpinDate).
    'POST /login': (req, res) => {
      const b = req.body;
      const a = accounts.find((x) => (b.LoginType === 'phone' ? (x.mobile === b.email || x.emailId === b.email) && x.password === b.password
        : x.socialId !== '' && x.socialId === b.email));
      if (!a) return res.json({ status: false, message: 'Invalid mobile number or password' });
      if (a.blocked) return res.json({ status: false, message: 'User is blocked by admin' });
      const { password, blocked, referredBy, created, ...result } = a;
      res.json({ status: true, message: 'Login successfully', result });
    },
    // RequestType.ChangePassword: ChangePasswordData { userId, oldPassword, newPassword, confirmPassword }.
    'POST /changePassword': (req, res) => {
      const a = user(req.body.userId), b = req.body;
      if (!a || a.password !== b.oldPassword) return res.json({ status: false, message: 'Old password is incorrect' });
      if (!b.newPassword || b.newPassword !== b.confirmPassword) return res.json({ status: false, message: 'Password not match' });
      a.password = b.newPassword;
      res.json({ status: true, message: 'Password changed successfully' });
    },
    // RequestType.ForgotPassword { mobile }: texts a one-time code to a registered number.
    'POST /resendOtp': (req, res) => {
      const a = accounts.find((x) => x.mobile === req.body.mobile);
      if (!a) return res.json({ status: false, message: 'Mobile number is not registered' });
      otps[a.mobile] = String(1000 + Math.floor(Math.random() * 9000));
      sms(a.mobile, 'Your OTP is ' + otps[a.mobile]);
      res.json({ status: true, message: 'OTP sent successfully' });
    },
    // OTPVerification { mobile, otp } -> { message, userId } (forgot_password_controller).
    'POST /OtpVerify': (req, res) => {
      const a = accounts.find((x) => x.mobile === req.body.mobile);
      if (!a || !otps[a.mobile] || otps[a.mobile] !== req.body.otp) return res.json({ status: false, message: 'Invalid OTP' });
      delete otps[a.mobile];
      resets[a.userId] = true;
      res.json({ status: true, message: 'OTP verified successfully', userId: a.userId });
    },
    // forgot_password_controller's form { user_id, newPassword, confirmPassword }, after a verified code.
    'POST /changePasswordv1': (req, res) => {
      const a = user(req.body.user_id), b = req.body;
      if (!a || !resets[a.userId]) return res.json({ status: false, message: 'Please verify OTP first' });
      if (!b.newPassword || b.newPassword !== b.confirmPassword) return res.json({ status: false, message: 'Password not match' });
      a.password = b.newPassword;
      delete resets[a.userId];
      res.json({ status: true, message: 'Password changed successfully' });
    },
    // PlayerProfileManager.OnClickOnUpdateProfile's form { userId, name, email, mobile, country_name[, profileImage] }.
    'POST /updateProfile': (req, res) => {
      const a = user(req.body.userId), b = req.body;
      if (!a) return res.json({ status: false, message: 'User not found' });
      if (accounts.some((x) => x !== a && x.mobile === b.mobile)) return res.json({ status: false, message: 'Mobile number already registered' });
      Object.assign(a, { userName: b.name, emailId: b.email, mobile: b.mobile, countryName: b.country_name });
      if (req.files.profileImage) saveImage(req, a, req.files.profileImage);
      res.json({ status: true, message: 'Profile updated successfully' });
    },
    // avatar_controller: multipart { file, userid } -> profilerespone { data, msg }.
    'POST /updateimage': (req, res) => {
      const a = user(req.body.userid);
      if (!a || !req.files.file) return res.json({ data: '', msg: 'file not saved' });
      res.json({ data: saveImage(req, a, req.files.file), msg: 'file saved successfully' });
    },
    'GET /uploads/profile/:file': (req, res) => {
      const png = images['profile/' + req.params.file];
      if (png) res.send(png, 'image/png');
      else res.json({ status: false, message: 'not found' }, 404);
    },
    // RequestType.GetKycDetails { userId } -> { success, data } (PlayerProfileManager's GetKycDetails case).
    'POST /index.php/Kyc/getKyc': (req, res) => {
      const record = kyc[req.body.userId];
      res.json(record ? { success: 1, data: record } : { success: 0, message: 'KYC details not found' });
    },
    // RequestType.SetKycDetails: UpdateKYCData { userId, mobile, accno, accHolderName, ifsc, bankName, bankCity }.
    'POST /index.php/Kyc/addKyc': (req, res) => {
      const b = req.body;
      if (!user(b.userId)) return res.json({ status: false, message: 'User not found' });
      kyc[b.userId] = Object.assign(kyc[b.userId] || bank(), { accno: b.accno, acc_holderName: b.accHolderName, ifsc: b.ifsc,
        bank_name: b.bankName, bank_city: b.bankCity, is_bankVerified: 'Pending' });
      res.json({ status: true, message: 'kyc added succesfully' });
    },
    // The withdraw form { user_id, type, bank_account_no, bank_ifsc_code, bank_account_name[, upi_id], amount } -> { success, message }.
    'POST /withdraw': (req, res) => {
      const a = user(req.body.user_id), b = req.body, amount = Number(b.amount);
      if (!a) return res.json({ success: 0, message: 'User not found' });
      if (!(amount > 0)) return res.json({ success: 0, message: 'Please enter a valid amount' });
      if (amount > a.winWallet) return res.json({ success: 0, message: 'Insufficient winning balance' });
      if (b.type === 'upi' ? !/@/.test(b.upi_id || '') : !b.bank_account_no) return res.json({ success: 0, message: 'Please add your ' + (b.type === 'upi' ? 'UPI ID' : 'bank details') });
      a.winWallet -= amount;
      payments.push({ userId: a.userId, type: 'Withdraw', amount, status: 'Pending', orderId: 'WD' + (1000 + payments.length), paymentType: b.type, created: stamp() });
      res.json({ success: 1, message: 'Withdraw request submitted' });
    },
    // RequestType.GetTransaction { userId } -> Transaction_data { success, data: [games, credits, payments], message, status }.
    'POST /transition': (req, res) => {
      const a = user(req.body.userId);
      if (!a) return res.json({ success: 0, status: false, message: 'User not found', data: [] });
      const id = a.userId;
      res.json({ success: 1, status: true, message: '', data: [
        games.filter((g) => g.userId === id).map((g) => ({ userId: id, tableId: g.tableId, gameType: g.gameType, betvalue: g.betValue, coins: 0,
          Iswin: g.isWin ? 1 : 0, winnigAmount: String(g.amount), created: g.date })),
        credits.filter((c) => c.toUserId === id),
        payments.filter((p) => p.userId === id),
      ] });
    },
    // RequestType.GetGameHistory { userId } -> { success, result: [{ tableId, gameType, betValue, isWin, winOrLossAmount, dateAndTime }] }.
    'POST /getGameHistory': (req, res) => {
      const a = user(req.body.userId);
      if (!a) return res.json({ success: 0, message: 'User not found' });
      res.json({ success: 1, result: games.filter((g) => g.userId === a.userId).map((g) => ({ tableId: g.tableId, gameType: g.gameType,
        betValue: g.betValue, isWin: g.isWin ? 'Win' : 'Loss', winOrLossAmount: g.amount, dateAndTime: g.date })) });
    },
    // RequestType.GetReferalHistory { userId } -> { success, result: [{ referralUser, singupAmt, date }] }.
    'POST /myReferrRecord': (req, res) => {
      const a = user(req.body.userId);
      if (!a) return res.json({ success: 0, message: 'User not found' });
      res.json({ success: 1, result: credits.filter((c) => c.toUserId === a.userId && c.referalAmountBy === 'Referral')
        .map((c) => ({ referralUser: user(c.fromUserId).userName, singupAmt: c.referalAmount, date: c.created })) });
    },
    // RequestType.ClaimCoupon: ClaimCouponData { userId, couponCode } -> { status, message }; credits the main wallet.
    'POST /getCoupons': (req, res) => {
      const a = user(req.body.userId), c = coupons.find((x) => x.code === String(req.body.couponCode || '').toUpperCase());
      if (!a || !c) return res.json({ status: false, message: 'Invalid coupon code' });
      if (since(c.expires) > 0) return res.json({ status: false, message: 'Coupon has expired' });
      if (c.claimedBy.includes(a.userId)) return res.json({ status: false, message: 'Coupon already claimed' });
      c.claimedBy.push(a.userId);
      a.mainWallet += c.amount;
      payments.push({ userId: a.userId, type: 'Deposit', amount: c.amount, status: 'Success', orderId: c.code, paymentType: 'Coupon', created: stamp() });
      res.json({ status: true, message: 'Coupon claimed successfully, ' + c.amount + ' coins added to your wallet' });
    },
    // RequestType.GetSpinWheelPrizes "{}" -> { status, result: [{ value }] }.
    'POST /getSpinPrices': (req, res) => res.json({ status: true, result: prizes.map((v) => ({ value: String(v) })) }),
    // RequestType.AddRewardCoins: AddRewardData { userId, coins }: one spin a day, for a prize on the wheel.
    'POST /addSpinWheel': (req, res) => {
      const a = user(req.body.userId), coins = Number(req.body.coins);
      if (!a) return res.json({ status: false, message: 'User not found' });
      if (a.lastSpinDate && since(a.lastSpinDate) < 864e5) return res.json({ status: false, message: 'You can spin the wheel once in 24 hours' });
      if (!prizes.includes(coins)) return res.json({ status: false, message: 'Invalid prize' });
      a.mainWallet += coins;
      a.lastSpinDate = stamp();
      credits.push({ fromUserId: 0, toUserId: a.userId, referalAmount: coins, referalAmountBy: 'SpinWheel', created: a.lastSpinDate });
      res.json({ status: true, message: 'Congratulations! ' + coins + ' coins added to your wallet' });
    },
    // The SMS stand-in's inbox of a mobile number: what the player would read on the phone.
    'GET /sms/:mobile': (req, res) => res.json({ mobile: req.params.mobile, messages: inbox[req.params.mobile] || [] }),
    // Club_resp { int status; List<Club_responce_data> result }. The hub posts an empty form; any
    // field it sends that names a club field (id, user_id, agent_id, ...) filters the list.
    'POST /getclubs': (req, res) => {
      const wanted = Object.entries(req.body || {}).filter(([k, v]) => k in clubs[0] && v !== '' && v != null);
      const result = clubs.filter((c) => wanted.every(([k, v]) => String(c[k]) === String(v)));
      res.json({ status: 1, result });
    },
    // Banner_responce { bool status; List<Banner { int banner_id; string banner_image; string banner_tt }> result }.
    // banner_image is under the origin the request came to, as written in src, so HostMap maps it here.
    'GET /getbannerapi': (req, res) => {
      const base = req.origin.replace(/\/+$/, '');
      res.json({ status: true, result: banners.map((b) => ({ banner_id: b.banner_id, banner_image: base + '/uploads/banners/' + b.file, banner_tt: b.banner_tt })) });
    },
    'GET /uploads/banners/:file': (req, res) => {
      const png = images[req.params.file];
      if (png) res.send(png, 'image/png');
      else res.json({ status: false, message: 'not found' }, 404);
    },
  },
};
