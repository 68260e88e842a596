// Server stand-in, Win100 (gameType 16) and Super Over (gameType 23) rooms: the Win100 draw of every slot of the
// room's slot minutes (one winning number per contest, some contests with a double), its tickets (bets, advance
// draws, cancel, claim, history) and the Super Over match (two innings of 6 balls, a bet on every ball).
// The socket events on port 3001 are shared with casino.js, which hands these rooms to ctx.tables[gameType].
// Settings (data.win): payout (a winning number pays its points times this), betLockSeconds (a draw takes no bets
// in its last seconds), pastTickets (drawn tickets each user finds at start), superOver.bettingSeconds/resultSeconds.
module.exports = function (ctx) {
  const { data, route, io, PORTS } = ctx;
  const API = PORTS.api;
  const cfg = data.win;
  const slotMs = data.slotMinutes * 60000;
  const pad = n => String(n).padStart(2, '0');
  const fmt = d => `${d.getFullYear()}-${pad(d.getMonth() + 1)}-${pad(d.getDate())} ${pad(d.getHours())}:${pad(d.getMinutes())}:${pad(d.getSeconds())}`;
  const midnight = t => { const d = new Date(t); d.setHours(0, 0, 0, 0); return d.getTime(); };
  const slotAt = t => { const m = midnight(t), start = m + Math.floor((t - m) / slotMs) * slotMs; return { start, end: start + slotMs }; };
  const roomOf = id => data.rooms.find(r => r.roulleteRoomId === Number(id));
  const wallet = u => ({ mainWallet: u.totalWallet, winWallet: 0, totalWallet: u.totalWallet });
  const fail = message => ({ success: 0, message, data: null });
  const members = new Map(); // roomId -> Set of sockets at that table

  function rng(seed) {
    return () => {
      seed = (seed + 0x6D2B79F5) | 0;
      let t = Math.imul(seed ^ (seed >>> 15), 1 | seed);
      t = (t + Math.imul(t ^ (t >>> 7), 61 | t)) ^ t;
      return ((t ^ (t >>> 14)) >>> 0) / 4294967296;
    };
  }

  // ---------------------------------------------------------------- Win100
  // The draw ending at `end`: contest c wins with one of c*100+1 .. c*100+100; ten contests also get a double.
  function drawResult(roomId, end) {
    const r = rng(roomId * 100003 + Math.floor(end / 60000));
    const winNumArray = [], doubleNumberArray = [];
    for (let c = 0; c < 100; c++) winNumArray.push(c * 100 + 1 + Math.floor(r() * 100));
    const doubled = new Set();
    while (doubled.size < 10) doubled.add(Math.floor(r() * 100));
    for (const c of [...doubled].sort((a, b) => a - b)) {
      const win = winNumArray[c] - 1 - c * 100;
      doubleNumberArray.push(c * 100 + 1 + (win + 1 + Math.floor(r() * 99)) % 100);
    }
    return { winNumArray, doubleNumberArray };
  }

  const tickets = [];
  let nextTicket = 3100000001;
  const betList = bets => (bets && Array.isArray(bets['0']) ? bets['0'] : []).flatMap(o => Object.entries(o).map(([k, v]) => [Number(k), Number(v)]));
  const settled = t => Date.now() >= t.slotEnd;
  // Amount won on each winning number of the ticket's draw (the win and double numbers, in that order).
  function winsOf(t) {
    const res = drawResult(t.roomId, t.slotEnd);
    const nums = res.winNumArray.concat(res.doubleNumberArray);
    return { nums, amounts: nums.map(n => betList(t.bets).filter(([p]) => p === n).reduce((s, [, a]) => s + a * cfg.payout, 0)) };
  }
  const winOf = t => settled(t) ? winsOf(t).amounts.reduce((a, b) => a + b, 0) : 0;

  function newTicket(user, room, bets, multiplier, slot, extra) {
    const total = betList(bets).reduce((s, [, a]) => s + a, 0);
    const t = Object.assign({ uniqueId: String(nextTicket++), userName: user.userName, roomId: room.roulleteRoomId, bets, multiplier,
      totalBet: total, slotStart: slot.start, slotEnd: slot.end, created: Date.now(), isAdvance: false, associateHandId: '', claimed: false, cancelled: false }, extra);
    tickets.push(t);
    return t;
  }

  // Earlier play of each user in each Win100 room (the history a user finds on entering): one ticket a slot before
  // the server started; two of three cover a whole contest, so they win, the third takes five numbers.
  for (const user of data.users) for (const room of data.rooms.filter(r => r.gameType === 16)) {
    const now = slotAt(Date.now());
    for (let i = 0; i < cfg.pastTickets; i++) {
      const c = (i * 7 + user.userId) % 100, count = i % 3 === 2 ? 5 : 100, mult = i % 2 ? '2' : '5';
      const bets = { '0': Array.from({ length: count }, (_, n) => ({ [String(c * 100 + n * (100 / count) + 1).padStart(4, '0')]: Number(mult) })) };
      const end = now.start - i * slotMs;
      newTicket(user, room, bets, mult, { start: end - slotMs, end }, { created: end - slotMs + 60000 });
    }
  }

  const mine = (user, roomId) => tickets.filter(t => t.userName === user.userName && t.roomId === Number(roomId) && !t.cancelled)
    .sort((a, b) => b.slotEnd - a.slotEnd || b.created - a.created);
  const slotJson = t => ({ currentSlot: { startSlotTime: fmt(new Date(t.slotStart)), endSlotTime: fmt(new Date(t.slotEnd)) } });
  const betJson = t => ({ handId: t.uniqueId, dateTime: fmt(new Date(t.created)), totalBet: t.totalBet, betData: t.bets, multiplier: t.multiplier });
  const currentBets = (user, room) => mine(user, room.roulleteRoomId).filter(t => t.slotEnd === slotAt(Date.now()).end).reverse().map(betJson); // oldest first
  const winPhase = (room, now = Date.now()) => (slotAt(now).end - now) / 1000 > cfg.betLockSeconds ? 'betting' : 'stopbetting';

  function winTableMessage(socket, room) {
    const now = Date.now(), slot = slotAt(now), last = drawResult(room.roulleteRoomId, slot.start), user = socket.data.user;
    return { success: 1, message: 'Table message', roulleteRoomId: room.roulleteRoomId, data: {
      currentDateTime: fmt(new Date(now)),
      gameState: { state: winPhase(room, now) },
      time: { remainingTime: Math.floor((slot.end - now) / 1000), totalTime: slotMs / 1000, currentTimestamp: now },
      roomDetails: { roulleteRoomId: String(room.roulleteRoomId), roomTitle: room.roomTitle, gameType: room.gameType,
        bettingSeconds: slotMs / 1000 - cfg.betLockSeconds, resultSeconds: cfg.betLockSeconds, gameId: String(slot.end), handId: '',
        currentSlot: { startSlotTime: fmt(new Date(slot.start)), endSlotTime: fmt(new Date(slot.end)) } },
      matchHistory: [last.winNumArray, last.doubleNumberArray],
      playerObj: { roulleteRoomId: room.roulleteRoomId, wallet: wallet(user), winAmount: 0, betArray: currentBets(user, room) } } };
  }

  function winPlayerObj(socket, room) {
    const user = socket.data.user;
    socket.emit('playerObj', { roulleteRoomId: room.roulleteRoomId, wallet: wallet(user), winAmount: 0, betArray: currentBets(user, room) });
  }

  function winSubmit(socket, room, body) {
    const user = socket.data.user, now = Date.now();
    const reply = r => socket.emit('submitBetRes', r);
    if (!user) return reply(fail('Please login again'));
    const perDraw = betList(body.bets).reduce((s, [, a]) => s + a, 0);
    if (!(perDraw > 0) || betList(body.bets).some(([p, a]) => !(p >= 1 && p <= 10000) || !(a > 0))) return reply(fail('Invalid bet'));
    const advance = Array.isArray(body.advanceBetSlots) && body.advanceBetSlots.length > 0;
    let slots = [slotAt(now)];
    if (advance) {
      slots = body.advanceBetSlots.map(s => { const end = new Date(s.slotEndDatetime).getTime(); return { start: end - slotMs, end }; });
      if (slots.some(s => isNaN(s.end) || slotAt(s.start).end !== s.end || s.end <= slotAt(now).end)) return reply(fail('Invalid draw time'));
    } else if (winPhase(room, now) !== 'betting') return reply(fail('Betting is closed for this draw'));
    if (perDraw * slots.length > user.totalWallet) return reply(fail('Insufficient balance'));
    user.totalWallet -= perDraw * slots.length;
    const made = slots.map(s => newTicket(user, room, body.bets, String(body.multiplier || 'H'), s, { isAdvance: advance }));
    made.forEach(t => { t.associateHandId = made[0].uniqueId; });
    const playerObj = { roulleteRoomId: room.roulleteRoomId, wallet: wallet(user), handId: made[0].uniqueId, bet: betJson(made[0]),
      betArray: currentBets(user, room) };
    if (advance) playerObj.advanceBetSlots = made.map(t => ({ handId: t.uniqueId, associateHandId: t.associateHandId, slotEndDatetime: fmt(new Date(t.slotEnd)) }));
    reply({ success: 1, message: 'Bet placed successfully', data: { playerObj } });
  }

  // A claim pays the unclaimed win of a drawn ticket; dataClaimed tells a ticket that has nothing (left) to pay.
  function claim(user, ticketId) {
    const t = tickets.find(x => x.uniqueId === String(ticketId || '').trim() && !x.cancelled && user && x.userName === user.userName);
    if (!t) return fail('Ticket not Valid');
    if (!settled(t)) return fail('Draw is not completed yet please wait for result');
    const w = winsOf(t), total = w.amounts.reduce((a, b) => a + b, 0);
    const dataClaimed = t.claimed || total === 0 ? 'Claimed' : 'NotClaimed';
    if (!t.claimed && total > 0) { t.claimed = true; user.totalWallet += total; }
    return { success: 1, message: total > 0 && dataClaimed !== 'Claimed' ? 'Ticket claimed successfully' : 'No winnings on this ticket', dataClaimed,
      data: { uniqueId: t.uniqueId, betData: { betData: t.bets }, matchResult: { winNumArray: w.nums, winAmtNumArray: w.amounts } } };
  }

  function cancel(user, body) {
    const t = tickets.find(x => user && x.userName === user.userName && x.uniqueId === String(body.ticketId || '').trim() && !x.cancelled);
    if (!t || Date.now() >= t.slotEnd - cfg.betLockSeconds * 1000) return fail('Ticket can not be cancelled');
    t.cancelled = true;
    user.totalWallet += t.totalBet;
    return { success: 1, message: 'Ticket cancelled successfully', data: { ticketId: t.uniqueId } };
  }

  const page = (list, body) => list.slice(Number(body.skip) || 0, (Number(body.skip) || 0) + (Number(body.limit) || 20));
  const ticketRow = t => ({ uniqueId: t.uniqueId, created: fmt(new Date(t.created)), winAmount: t.claimed ? 0 : winOf(t), multiplier: t.multiplier,
    playBetAmount: t.totalBet, roomDetails: slotJson(t), betData: { betData: t.bets } });

  route(API, '/game/getGameResultUniqueId', (body, { user }) => !user ? fail('Unauthorized') :
    ({ success: 1, message: 'Tickets', data: page(mine(user, body.roomId).filter(t => settled(t) && winsOf(t).amounts.some(a => a > 0)), body).map(ticketRow) }));

  route(API, '/game/getGameLossEntries', (body, { user }) => !user ? fail('Unauthorized') :
    ({ success: 1, message: 'Loss entries', data: mine(user, body.roomId).filter(t => settled(t) && winOf(t) === 0).map(ticketRow) }));

  route(API, '/game/getAdvanceBetHistory', (body, { user }) => !user ? fail('Unauthorized') :
    ({ success: 1, message: 'Advance bets', data: page(mine(user, body.roomId).filter(t => t.isAdvance), body).map(t => ({
      roulleteAdvanceBetId: Number(t.uniqueId) - 3100000000, playerId: String(user.userId), roulleteRoomId: t.roomId, handId: t.uniqueId,
      slotStartDatetime: fmt(new Date(t.slotStart)), slotEndDatetime: fmt(new Date(t.slotEnd)), mainDeduct: t.totalBet, winDeduct: 0,
      totalBet: t.totalBet, bets: JSON.stringify({ betData: t.bets }), numberArray: JSON.stringify(betList(t.bets).map(([p]) => p)),
      multiplier: t.multiplier, created: fmt(new Date(t.created)), winAmount: t.claimed ? 0 : winOf(t) })) }));

  route(API, '/game/getGameResultUniqueIdClaim', (body, { user }) => claim(user, body.ticketId));

  // By datetime: the one draw ending then; by date: every draw of that day already drawn, the latest first.
  route(API, '/game/resultHistory', body => {
    const room = roomOf(body.roomId);
    if (!room) return fail('Room not found');
    const row = end => ({ slotEndDateTime: fmt(new Date(end)), matchResult: drawResult(room.roulleteRoomId, end) });
    if (body.type === 'datetime') {
      const end = new Date(body.date).getTime();
      if (isNaN(end) || slotAt(end - 1).end !== end) return fail('No draw at this time');
      if (end > Date.now()) return fail('Result not declared yet');
      return { success: 1, message: 'Result history', data: [row(end)] };
    }
    const day = midnight(new Date(body.date + 'T00:00:00').getTime()), ends = [];
    for (let end = day + slotMs; end <= Math.min(Date.now(), day + 86400000); end += slotMs) ends.unshift(end);
    return ends.length ? { success: 1, message: 'Result history', data: ends.map(row) } : fail('No result found');
  });

  const supportRequests = [];
  route(API, '/game/addSupport', (body, { user }) => {
    if (!['title', 'contactNo', 'reason', 'desc'].every(k => String(body[k] || '').trim())) return fail('All fields are required');
    supportRequests.push(Object.assign({ userName: user && user.userName, created: fmt(new Date()) }, body));
    return { success: 1, message: 'Support request submitted successfully', data: null };
  });

  // ---------------------------------------------------------------- Super Over
  const so = cfg.superOver;
  const OUTCOMES = [7, 7, 1, 1, 1, 2, 2, 3, 4, 4, 5, 6]; // SuperOverNumber: 1-4 and 6 runs, 5 out, 7 no run
  const matches = new Map(); // roomId -> { phase, phaseEnd, match, history, bets: Map userName -> {spot: amount}, wins }

  // The client names ENG as the side that bats first.
  const newMatch = () => ({ firstBattingTeam: 'ENG', winner: 'NA', scoreBoard: [] });
  const runs = (m, team) => m.scoreBoard.filter(b => b.battingTeam === team).reduce((s, b) => s + b.run, 0);

  function bowl(state, room) {
    const m = state.match, ball = m.scoreBoard.length, second = m.firstBattingTeam === 'ENG' ? 'RSA' : 'ENG';
    const number = OUTCOMES[Math.floor(state.rng() * OUTCOMES.length)];
    m.scoreBoard.push({ ballNo: ball % 6 + 1, run: number === 5 || number === 7 ? 0 : number, wicket: number === 5 ? 1 : 0, number,
      battingTeam: ball < 6 ? m.firstBattingTeam : second });
    if (m.scoreBoard.length === 12) {
      const e = runs(m, 'ENG'), r = runs(m, 'RSA');
      m.winner = e > r ? 'ENG' : r > e ? 'RSA' : 'TIE';
    }
    state.wins = new Map();
    for (const [userName, spots] of state.bets) {
      const user = data.users.find(u => u.userName === userName), win = (spots[number] || 0) * room.winRatio;
      if (user) user.totalWallet += win;
      state.wins.set(userName, win);
    }
    state.bets = new Map();
  }

  function soTableMessage(socket, room) {
    const state = matches.get(room.roulleteRoomId), m = state.match, now = Date.now(), user = socket.data.user;
    return { success: 1, message: 'Table message', roulleteRoomId: room.roulleteRoomId, data: {
      currentDateTime: fmt(new Date(now)),
      gameState: { state: state.phase },
      time: { remainingTime: Math.max(0, Math.round((state.phaseEnd - now) / 1000)), totalTime: so.bettingSeconds, currentTimestamp: now },
      roomDetails: { roulleteRoomId: String(room.roulleteRoomId), roomTitle: room.roomTitle, gameType: room.gameType,
        bettingSeconds: so.bettingSeconds, resultSeconds: so.resultSeconds, gameId: String(state.gameId), handId: '' },
      superOver: { totalBall: m.scoreBoard.length, totalENGScore: runs(m, 'ENG'), totalRSAScore: runs(m, 'RSA'), scoreBoard: m.scoreBoard },
      matchHistory: state.history.concat([m]),
      playerObj: { roulleteRoomId: room.roulleteRoomId, wallet: wallet(user), winAmount: state.phase === 'result' ? state.wins.get(user.userName) || 0 : 0 } } };
  }

  function soTick(room) {
    let state = matches.get(room.roulleteRoomId);
    const now = Date.now();
    if (!state) {
      const r = rng(room.roulleteRoomId * 7919 + now);
      state = { rng: r, phase: 'betting', phaseEnd: now + so.bettingSeconds * 1000, match: newMatch(), history: [], bets: new Map(), wins: new Map(), gameId: 1 };
      matches.set(room.roulleteRoomId, state);
      return true;
    }
    if (now < state.phaseEnd) return false;
    if (state.phase === 'betting') {
      bowl(state, room);
      state.phase = 'result';
      state.phaseEnd = now + so.resultSeconds * 1000;
    } else {
      if (state.match.scoreBoard.length === 12) {
        state.history = state.history.concat([state.match]).slice(-10);
        state.match = newMatch();
      }
      state.phase = 'betting';
      state.phaseEnd = now + so.bettingSeconds * 1000;
      state.gameId++;
    }
    return true;
  }

  function soSubmit(socket, room, body) {
    const user = socket.data.user, state = matches.get(room.roulleteRoomId);
    const reply = r => socket.emit('submitBetRes', r);
    if (!user) return reply(fail('Please login again'));
    if (state.phase !== 'betting' || state.phaseEnd - Date.now() < 1000) return reply(fail('Betting is closed for this ball'));
    if (state.bets.has(user.userName)) return reply(fail('Bet already placed for this ball'));
    const list = betList(body.bets), total = list.reduce((s, [, a]) => s + a, 0);
    if (!(total > 0) || list.some(([p, a]) => !(p >= 1 && p <= 7) || !(a > 0))) return reply(fail('Invalid bet'));
    if (total > user.totalWallet) return reply(fail('Insufficient balance'));
    user.totalWallet -= total;
    const spots = {};
    list.forEach(([p, a]) => { spots[p] = (spots[p] || 0) + a; });
    state.bets.set(user.userName, spots);
    reply({ success: 1, message: 'Bet placed successfully', data: { playerObj: { roulleteRoomId: room.roulleteRoomId, wallet: wallet(user) } } });
  }

  // ---------------------------------------------------------------- tables and sockets
  const at = room => members.get(room.roulleteRoomId) || members.set(room.roulleteRoomId, new Set()).get(room.roulleteRoomId);
  const message = (socket, room) => room.gameType === 16 ? winTableMessage(socket, room) : soTableMessage(socket, room);
  const table = {
    join(socket, room) {
      if (!socket.data.user) return;
      if (room.gameType === 23) soTick(room);
      at(room).add(socket);
      socket.emit('tableMessage', message(socket, room));
    },
    leave(socket, room) { at(room).delete(socket); },
    submitBet(socket, room, body) { (room.gameType === 16 ? winSubmit : soSubmit)(socket, room, body); }
  };
  ctx.tables = ctx.tables || {};
  ctx.tables[16] = ctx.tables[23] = table;

  // A table message to everyone at a table when its state changes: Win100 at each lock and each new slot, Super Over
  // at each phase.
  const lastWinState = new Map();
  setInterval(() => {
    for (const room of data.rooms) {
      let changed = false;
      if (room.gameType === 16) {
        const key = slotAt(Date.now()).end + winPhase(room);
        changed = lastWinState.get(room.roulleteRoomId) !== key;
        lastWinState.set(room.roulleteRoomId, key);
      } else if (room.gameType === 23) changed = soTick(room);
      else continue;
      if (changed) for (const socket of at(room)) if (socket.connected && socket.data.user) socket.emit('tableMessage', message(socket, room));
    }
  }, 250).unref();

  io.casino.on('connection', socket => {
    socket.on('claimTicket', body => socket.emit('claimTicketRes', claim(socket.data.user, (body || {}).ticketId)));
    socket.on('cancleBet', body => {
      const res = cancel(socket.data.user, body || {});
      socket.emit('cancleBetRes', res);
      const room = roomOf((body || {}).roomId);
      if (res.success && room) winPlayerObj(socket, room);
    });
    socket.on('disconnect', () => { for (const set of members.values()) set.delete(socket); });
  });
};
