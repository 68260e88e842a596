// Server stand-in, casino tables (not the real server): the round cycle of every timed table on the casino socket
// (port 3001) — betting → stopbetting → result — with bets, wins, take bet, manual spins, quizzes, and the results
// history over HTTP (/game/getGameResults). A room's table runs while someone sits at it; a join to an idle table
// starts a new round. Round times and take-bet / quiz settings come from the lobby's rooms, with the per-room
// values of data.casinoRooms laid over them at start. The socket's user is the one hub.js logged in
// (socket.data.user). A room whose game type another module runs (ctx.tables[gameType]: { join(socket, room,
// isRejoin), leave(socket, room), submitBet(socket, room, body) }, e.g. Win100 and Super Over) is handed to it;
// the replies reJoinGameRes / leaveRoomRes are sent here for every room.
module.exports = function (ctx) {
  const { data, route, io, PORTS } = ctx;
  const server = io.casino;
  const tablesOf = ctx.tables = ctx.tables || {};

  for (const [id, values] of Object.entries(data.casinoRooms || {})) {
    const room = data.rooms.find(r => String(r.roulleteRoomId) === id);
    if (room) Object.assign(room, values);
  }

  const STOP_BETTING_AT = 2; // seconds before the end of betting
  const MULTI_BET = [5, 21]; // Spin2Win Pro Timer and Car Race take several bets a round
  // Spots per numbered table (results 1..n); roulette numbers zero 37 (and double zero 38).
  const NUMBERS = { 1: 10, 3: 38, 5: 12, 6: 10, 10: 12, 11: 13, 12: 37, 13: 37, 15: 37, 19: 3, 20: 12, 21: 6, 22: 6 };
  const BONUS_GAMES = [1, 5, 6, 11, 20, 22];
  const range = (a, b, step = 1) => { const r = []; for (let i = a; i <= b; i += step) r.push(i); return r; };
  const RED = [1, 3, 5, 7, 9, 12, 14, 16, 18, 19, 21, 23, 25, 27, 30, 32, 34, 36];
  // Roulette outside bets (type id → numbers, payout counting the stake), as BetUtility names them.
  const ROULETTE = {
    7: [range(1, 12), 3], 8: [range(13, 24), 3], 9: [range(25, 36), 3], 15: [range(1, 34, 3), 3], 16: [range(2, 35, 3), 3],
    17: [range(3, 36, 3), 3], 5: [range(1, 18), 2], 6: [range(19, 36), 2], 1: [range(2, 36, 2), 2], 2: [range(1, 35, 2), 2],
    13: [RED, 2], 14: [range(1, 36).filter(n => !RED.includes(n)), 2]
  };
  const ROULETTE_INSIDE = { 0: 36, 4: 18, 10: 12, 11: 9, 12: 6 };
  // Andar Bahar: cards 1..52 run Heart, Spade, Diamond, Club, 13 ranks each.
  const rankOf = card => (card - 1) % 13 + 1;
  const suitOf = card => Math.floor((card - 1) / 13);
  const ANDAR_BAHAR = {
    22: [c => suitOf(c.joker) === 0, 4], 25: [c => suitOf(c.joker) === 1, 4], 23: [c => suitOf(c.joker) === 2, 4],
    24: [c => suitOf(c.joker) === 3, 4], 20: [c => suitOf(c.joker) % 2 === 0, 2], 21: [c => suitOf(c.joker) % 2 === 1, 2],
    26: [c => rankOf(c.joker) <= 6, 2], 34: [c => rankOf(c.joker) === 7, 12], 27: [c => rankOf(c.joker) >= 8, 2],
    18: [c => c.andarWins, 2], 19: [c => !c.andarWins, 2]
  };

  const rand = n => Math.floor(Math.random() * n) + 1;
  const now = () => Date.now();
  let gameSeq = Math.floor(now() / 1000) % 100000 * 100;
  const tables = {};     // roomId → table state
  const results = {};    // roomId → finished rounds, oldest first
  const sockets = {};    // roomId → Set of sockets at the table

  const roomOf = id => data.rooms.find(r => String(r.roulleteRoomId) === String(id));
  const isCasino = room => !!room && (NUMBERS[room.gameType] !== undefined || room.gameType === 4);
  const tableOf = id => tables[id] || (tables[id] = { players: {}, state: 'idle' });

  // ---- bets: the BetUtility server form, read back into {type, pos | nums, amt} entries
  function readBets(bets) {
    const list = [];
    for (const [type, value] of Object.entries(bets || {})) {
      if (typeof value === 'number') list.push({ type, amt: value });
      else for (const item of value || []) for (const [key, v] of Object.entries(item)) {
        if (Array.isArray(v)) list.push({ type, nums: v, amt: Number(key) });
        else list.push({ type, pos: key, amt: Number(v) });
      }
    }
    return list.filter(b => b.amt > 0);
  }

  function payout(room, bet, res) {
    const type = Number(bet.type), n = Number(res.number);
    if (room.gameType === 4) {
      if (type === 28) return Number(bet.pos) === rankOf(n) ? 12 : 0;
      const rule = ANDAR_BAHAR[type];
      return rule && rule[0](res.cards) ? rule[1] : 0;
    }
    if ([3, 12, 13, 15].includes(room.gameType)) {
      if (ROULETTE_INSIDE[type] !== undefined) {
        const nums = bet.nums || String(bet.pos).split('_').map(Number);
        return nums.includes(n) ? ROULETTE_INSIDE[type] : 0;
      }
      return ROULETTE[type] && ROULETTE[type][0].includes(n) ? ROULETTE[type][1] : 0;
    }
    if (Number(bet.pos) !== n) return 0;
    if (room.gameType === 19) return n === 2 ? room.winRatio : 2;
    return room.winRatio * res.bonusX;
  }

  // ---- the draw of one round
  function draw(room) {
    const res = { bonusX: 1, andarBahar: null };
    if (BONUS_GAMES.includes(room.gameType)) { const r = Math.random(); res.bonusX = r < 0.1 ? 3 : r < 0.25 ? 2 : 1; }
    if (room.gameType === 4) {
      const joker = rand(52), andarWins = Math.random() < 0.5;
      const same = () => { let c; do c = rand(52); while (c === joker || rankOf(c) !== rankOf(joker)); return c; };
      const other = () => { let c; do c = rand(52); while (rankOf(c) === rankOf(joker)); return c; };
      res.number = String(joker);
      res.cards = { joker, andarWins };
      res.andarBahar = andarWins ? { andar: same(), bahar: other() } : { andar: other(), bahar: same() };
    } else if (room.gameType === 19) {
      const dragon = rand(52); let tiger; do tiger = rand(52); while (tiger === dragon);
      const d = rankOf(dragon), t = rankOf(tiger);
      res.number = d > t ? '1' : d === t ? '2' : '3';
      res.andarBahar = { andar: dragon, bahar: tiger };
    } else res.number = String(rand(NUMBERS[room.gameType]));
    return res;
  }

  // ---- quiz rounds: shapes with hidden values, clue equations and two questions with four options each
  function makeQuiz(room) {
    const quizzes = [];
    for (let q = 0; q < (room.quiz_totalNoOfQuestions || 0); q++) {
      const shapes = [1, 2, 3, 4, 5].map(shape => ({ shape, symbol: '+', color: rand(10), value: rand(9) }));
      const clues = shapes.slice(0, 3).map(s => ({ que: [s], ans: { shape: 0, symbol: '=', color: 0, value: s.value } }));
      clues.push({ que: [shapes[3], shapes[4]], ans: { shape: 0, symbol: '=', color: 0, value: shapes[3].value + shapes[4].value } });
      clues.push({ que: [shapes[3]], ans: { shape: 0, symbol: '=', color: 0, value: shapes[3].value } });
      const question = picks => {
        const terms = picks.map((i, k) => ({ ...shapes[i], symbol: k === 0 ? '' : '+' }));
        const answer = terms.reduce((sum, t) => sum + t.value, 0);
        const options = [answer, answer + 1, answer + 2, answer - 1].sort(() => Math.random() - 0.5);
        return { questions: terms, options, answer: options.indexOf(answer) + 1, value: answer };
      };
      const A = question([0, 1, 4]), B = question([2, 3]);
      quizzes.push({ A: { questions: A.questions, options: A.options }, B: { questions: B.questions, options: B.options },
        shapesQueAns: clues, combination: A.answer * 10 + B.answer, points: A.value + B.value });
    }
    return quizzes;
  }

  // ---- what each message carries
  function player(table, user) {
    return table.players[user.userId] || (table.players[user.userId] = { bets: [], gameId: null, winAmount: 0, pendingWin: 0, lastBet: null });
  }

  function playerObj(room, table, user) {
    const p = player(table, user);
    const last = p.bets[p.bets.length - 1] || p.lastBet;
    return {
      roulleteRoomId: room.roulleteRoomId, gameId: p.gameId, handId: last ? last.handId : (table.handId || ''),
      wallet: { mainWallet: user.totalWallet, winWallet: 0, totalWallet: user.totalWallet },
      winAmount: p.pendingWin || p.winAmount, multiBetWinAmount: p.pendingWin || p.winAmount,
      bet: last ? { totalBet: last.totalBet, betData: last.betData, dateTime: last.dateTime } : null,
      betArray: p.bets.map(b => ({ handId: b.handId, totalBet: b.totalBet, dateTime: b.dateTime })),
      allTtotalBet: p.bets.reduce((s, b) => s + b.totalBet, 0)
    };
  }

  const history = (roomId, exceptGameId) => (results[roomId] || []).filter(r => r.gameId !== exceptGameId).slice(-20)
    .map(r => ({ number: Number(r.number), bonusX: r.bonusX }));

  function tableMessage(room, table, user) {
    const left = Math.max(0, Math.ceil((table.endsAt - now()) / 1000));
    const p = player(table, user);
    const res = table.result;
    const msg = {
      gameState: { state: table.state },
      time: { remainingTime: left, totalTime: table.state === 'result' ? room.resultSeconds : room.bettingSeconds, currentTimestamp: now() },
      roomDetails: { roulleteRoomId: room.roulleteRoomId, roomTitle: room.roomTitle, gameType: room.gameType,
        bettingSeconds: room.bettingSeconds, resultSeconds: room.resultSeconds, gameId: table.gameId, handId: table.handId },
      playerObj: playerObj(room, table, user),
      matchResult: res && table.state === 'result' ? { number: res.number, totalBet: p.roundBet || 0, winAmount: p.winAmount,
        bonusX: res.bonusX, andarBahar: res.andarBahar } : null,
      quizDetails: table.quiz && table.quiz.length ? table.quiz.map(q => ({ A: q.A, B: q.B, shapesQueAns: q.shapesQueAns })) : null,
      currentDateTime: new Date().toISOString(),
      matchHistory: history(room.roulleteRoomId, table.state === 'result' ? table.gameId : null)
    };
    return { roulleteRoomId: room.roulleteRoomId, success: 1, message: table.state, data: msg };
  }

  function sendTable(room, socket) {
    const user = socket.data.user;
    if (user) socket.emit('tableMessage', tableMessage(room, tableOf(room.roulleteRoomId), user));
  }

  const broadcast = room => (sockets[room.roulleteRoomId] || new Set()).forEach(s => sendTable(room, s));

  // ---- the round cycle
  function startRound(room) {
    const table = tableOf(room.roulleteRoomId);
    clearTimeout(table.timer);
    if (!(sockets[room.roulleteRoomId] || new Set()).size) { table.state = 'idle'; return; }
    table.gameId = String(++gameSeq);
    table.handId = 'H' + table.gameId;
    table.state = 'betting';
    table.result = null;
    table.quiz = makeQuiz(room);
    for (const p of Object.values(table.players)) {
      if (p.bets.length) p.lastBet = p.bets[p.bets.length - 1];
      p.bets = []; p.winAmount = 0; p.roundBet = 0;
    }
    table.endsAt = now() + room.bettingSeconds * 1000;
    broadcast(room);
    table.timer = setTimeout(() => {
      table.state = 'stopbetting';
      broadcast(room);
      table.timer = setTimeout(() => showResult(room), STOP_BETTING_AT * 1000);
    }, Math.max(0, room.bettingSeconds - STOP_BETTING_AT) * 1000);
  }

  function settle(room, table, res, onlyUser) {
    for (const [userId, p] of Object.entries(table.players)) {
      const user = data.users.find(u => String(u.userId) === userId);
      if (!user || !p.bets.length || (onlyUser && onlyUser !== user)) continue;
      p.gameId = table.gameId;
      p.roundBet = p.bets.reduce((s, b) => s + b.totalBet, 0);
      p.winAmount = p.bets.reduce((s, b) => s + readBets(b.betData).reduce((w, bet) => w + bet.amt * payout(room, bet, res), 0), 0);
      if (room.isTakeBet === 1 && !room.isManualMode) p.pendingWin += p.winAmount;
      else user.totalWallet += p.winAmount;
    }
  }

  function showResult(room) {
    const table = tableOf(room.roulleteRoomId);
    table.result = draw(room);
    settle(room, table, table.result);
    (results[room.roulleteRoomId] = results[room.roulleteRoomId] || []).push({ gameId: table.gameId, number: table.result.number,
      bonusX: table.result.bonusX, quiz: table.quiz });
    table.state = 'result';
    table.endsAt = now() + room.resultSeconds * 1000;
    broadcast(room);
    table.timer = setTimeout(() => startRound(room), room.resultSeconds * 1000);
  }

  // ---- a bet: checked, debited and answered; a manual room spins at once
  function submit(socket, body, kind) {
    const room = roomOf(body && body.roulleteRoomId);
    if (!isCasino(room)) return;
    const user = socket.data.user;
    const table = tableOf(room.roulleteRoomId);
    const fail = message => socket.emit('submitBetRes', { success: 0, message, data: null });
    if (!user) return fail('Please login first');
    if (user.isBetLock || user.isAccountBlock) return fail('You cannot submit bet please contact with admin');
    if (room.isManualMode ? kind !== 'submitManualBet' : !['betting', 'stopbetting'].includes(table.state)) return fail('Betting time is over');
    const p = player(table, user);
    if (!room.isManualMode && p.bets.length && !MULTI_BET.includes(room.gameType)) return fail('Bet already submitted for this game');
    const totalBet = readBets(body.bets).reduce((s, b) => s + b.amt, 0);
    if (totalBet <= 0) return fail('No bet found');
    if (totalBet > user.totalWallet) return fail('Insufficient balance');
    if (room.isManualMode) {
      table.gameId = String(++gameSeq);
      table.handId = 'H' + table.gameId;
      p.bets = [];
    }
    user.totalWallet -= totalBet;
    p.bets.push({ handId: table.gameId + String(user.userId).padStart(3, '0') + (p.bets.length + 1), totalBet,
      betData: body.bets, dateTime: new Date().toISOString() });
    p.gameId = table.gameId;
    socket.emit('submitBetRes', { success: 1, message: 'Bet submitted successfully', data: { playerObj: playerObj(room, table, user) } });
    if (room.isManualMode) {
      table.result = draw(room);
      settle(room, table, table.result, user);
      (results[room.roulleteRoomId] = results[room.roulleteRoomId] || []).push({ gameId: table.gameId, number: table.result.number, bonusX: table.result.bonusX });
      table.state = 'result';
      table.endsAt = now() + room.resultSeconds * 1000;
      sendTable(room, socket);
    }
  }

  function join(socket, room) {
    (sockets[room.roulleteRoomId] = sockets[room.roulleteRoomId] || new Set()).add(socket);
    const table = tableOf(room.roulleteRoomId);
    if (room.isManualMode) return;
    if (table.state === 'idle') startRound(room);
    else sendTable(room, socket);
  }

  function leave(socket, room) {
    const set = sockets[room.roulleteRoomId];
    if (set) set.delete(socket);
    const table = tableOf(room.roulleteRoomId);
    // An empty table stops at once while no bet waits for its result, else after that result.
    if (set && !set.size && table.state === 'betting' && !Object.values(table.players).some(p => p.bets.length)) {
      clearTimeout(table.timer);
      table.state = 'idle';
    }
  }

  // The table the socket sits at, joined or left here or in the module that runs that game type.
  function sit(socket, body, isRejoin) {
    const room = roomOf(body && body.roulleteRoomId);
    if (!room || !(isCasino(room) || tablesOf[room.gameType])) return;
    stand(socket);
    socket.data.tableRoomId = room.roulleteRoomId;
    if (tablesOf[room.gameType]) tablesOf[room.gameType].join(socket, room, isRejoin);
    else join(socket, room);
  }

  function stand(socket) {
    const room = roomOf(socket.data.tableRoomId);
    delete socket.data.tableRoomId;
    if (!room) return;
    if (tablesOf[room.gameType]) tablesOf[room.gameType].leave(socket, room);
    else leave(socket, room);
  }

  server.on('connection', socket => {
    socket.on('joinGame', body => sit(socket, body, false));
    socket.on('reJoinGame', body => {
      if (!socket.data.user) return socket.emit('reJoinGameRes', { success: 0, message: 'Please login again', data: null });
      socket.emit('reJoinGameRes', { success: 1, message: 'Rejoined', data: null });
      sit(socket, body, true);
    });
    socket.on('leaveRoom', () => {
      stand(socket);
      socket.emit('leaveRoomRes', { success: 1, message: 'Room left', data: null });
    });
    for (const kind of ['submitBet', 'submitBetFinal', 'submitManualBet']) socket.on(kind, body => {
      const room = roomOf(body && body.roulleteRoomId);
      if (room && tablesOf[room.gameType]) { if (kind !== 'submitManualBet') tablesOf[room.gameType].submitBet(socket, room, body); }
      else submit(socket, body, kind);
    });
    socket.on('takeBet', body => {
      const room = roomOf(body && body.roulleteRoomId);
      const user = socket.data.user;
      if (!isCasino(room)) return;
      if (!user) return socket.emit('takeBetRes', { success: 0, message: 'Please login first', data: null });
      const p = player(tableOf(room.roulleteRoomId), user);
      user.totalWallet += p.pendingWin;
      p.pendingWin = 0;
      p.winAmount = 0;
      socket.emit('takeBetRes', { success: 1, message: 'Win taken', data: { playerobj: { wallet: { totalWallet: user.totalWallet } } } });
    });
    socket.on('disconnect', () => stand(socket));
  });

  // Result history (pageNo counts pages of `limit` rounds from the newest; a page lists its rounds oldest first).
  route(PORTS.api, '/game/getGameResults', body => {
    const limit = Math.max(1, Number(body.limit) || 10), page = Number(body.pageNo) || 0;
    const all = results[body.roomId] || [];
    const end = all.length - page * limit;
    const rows = all.slice(Math.max(0, end - limit), Math.max(0, end)).map(r => ({
      gameId: r.gameId, number: Number(r.number), bonusX: r.bonusX,
      quizJson: r.quiz && r.quiz.length ? { queAnsShapes: r.quiz.map(q => ({ A: q.A, B: q.B, shapesQueAns: q.shapesQueAns })),
        combinations: r.quiz.map(q => q.combination), points: r.quiz.map(q => q.points) } : null
    }));
    return { success: 1, message: rows.length ? 'Game results' : 'No record found', data: rows };
  });
};
