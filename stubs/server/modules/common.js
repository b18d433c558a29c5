// Stands in for the common API / card-game node API (https://node.cardgame.example and the other
// hosts SERVERS in index.js gives it): the hub's start requests of GlobalGameManager.Start,
// getClub_List() -> POST /getclubs and showbanners() -> GET /getbannerapi, both parsed with
// Newtonsoft (JsonConvert), plus the banner images their replies point at.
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

// ---- routes -------------------------------------------------------------------------------
module.exports = {
  state: { clubs, banners },
  routes: {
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
