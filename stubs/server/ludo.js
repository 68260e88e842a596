// Server stand-in, Ludo area: the room list (HTTP, port 3000) and the Ludo tables (socket.io, port 3012). A public
// table seats the players who join a room; when its waiting countdown ends, stand-in opponents take the empty seats
// and roll and move by plain rules (capture first, then reach home, then leave the base, else the furthest token).
// Private tables start when the players who joined by code fill them. The server decides every dice number; turns
// run on a timer (a missed turn costs a life, no lives left puts the player out); a six, a capture or a token home
// gives another turn. Classic tables end when a player has all four tokens home; quick tables start with the tokens
// out and end when every player has used the room's rolls (most steps wins). A real winner then has the quiz: the
// right answer in time pays the pot less the commission, otherwise every entry is refunded.
module.exports = function (ctx) {
  const { data, route, io, PORTS } = ctx;
  const server = io.ludo;
  const cfg = data.ludo;
  const END = 57, SAFE = [1, 9, 14, 22, 27, 35, 40, 48];
  const BOT_NAMES = ['Aditya', 'Neha', 'Karan', 'Pooja', 'Vikram', 'Sana'];
  const tables = new Map();
  let nextBotId = 700001;

  route(PORTS.api, '/ludo/getLudoRoomsDetails', () => ({ status: true, message: 'Ludo rooms', result: cfg.rooms }));

  const roomName = t => 'ludo-' + t.id;
  const emit = (t, event, payload) => server.to(roomName(t)).emit(event, payload);
  const humans = t => t.seats.filter(s => !s.bot);
  const active = t => t.seats.filter(s => s.status === 'Active');
  const later = (t, ms, fn) => { const h = setTimeout(() => { t.timers.delete(h); fn(); }, ms); t.timers.add(h); };
  const stop = t => { t.timers.forEach(clearTimeout); t.timers.clear(); clearInterval(t.clock); };
  const dice = () => 1 + Math.floor(Math.random() * 6);

  function newTable(body, isPrivate) {
    let id;
    do id = isPrivate ? Math.random().toString(36).slice(2, 8).toUpperCase() : String(1000 + Math.floor(Math.random() * 9000));
    while (tables.has(id));
    const room = cfg.rooms.find(r => r.roomId === String(body.roomId)) || cfg.rooms[0];
    const t = { id, isPrivate, roomId: room.roomId, players: Math.min(4, Math.max(2, Number(body.players) || 2)),
      quick: String(body.gameMode) === 'Quick', entry: Number(body.betValue) || 0, commission: room.commision,
      seats: [], turn: 0, started: false, finished: false, timers: new Set(), clock: null };
    tables.set(id, t);
    return t;
  }

  function seat(t, user, socket) {
    let s = t.seats.find(p => p.userId === String(user.userId));
    if (!s) {
      s = { userId: String(user.userId), userName: user.userName, image: '', bot: false, user, status: 'Active',
        lives: cfg.lives, tokens: [0, 0, 0, 0], rolls: 0, isWin: false };
      t.seats.push(s);
    }
    s.socket = socket;
    socket.join(roomName(t));
    user.lastRoomId = t.id;
    return s;
  }

  // Seat offsets on the shared track as the clients lay the board out: opposite corners for two players.
  const offset = (t, s) => t.seats.indexOf(s) * (t.seats.length === 2 ? 26 : 13);
  const globalPos = (t, s, pos) => pos < 1 || pos > 51 ? -1 : (pos + offset(t, s) - 1) % 52 + 1;
  const movable = (s, n) => [0, 1, 2, 3].filter(i => s.tokens[i] === 0 ? n === 6 : s.tokens[i] + n <= END);
  const target = (s, i, n) => s.tokens[i] === 0 ? 1 : s.tokens[i] + n;
  const victims = (t, s, pos) => SAFE.includes(pos) || pos > 51 ? [] : t.seats.filter(o => o !== s && o.status === 'Active')
    .flatMap(o => [0, 1, 2, 3].filter(i => globalPos(t, o, o.tokens[i]) === globalPos(t, s, pos)).map(i => ({ o, i })));

  function playerObject(t) {
    const turn = t.seats[t.turn];
    return JSON.stringify(t.seats.map(s => ({ tableId: t.id, isStart: t.started, isWin: s.isWin, userId: s.userId,
      userName: s.userName, image: s.image, totalLifes: s.lives, status: s.status,
      fourToken: s.tokens.map((position, tokenIndex) => ({ tokenIndex, position })),
      isturn: t.started && !t.finished && s === turn, nextturndice: s === turn && t.dice ? t.dice : 0 })));
  }

  function waitForPlayers(t) {
    let left = cfg.waitingSeconds;
    t.clock = setInterval(() => {
      if (left === 1) {
        while (t.seats.length < t.players) {
          const id = nextBotId++;
          t.seats.push({ userId: String(id), userName: BOT_NAMES[id % BOT_NAMES.length], image: '', bot: true,
            status: 'Active', lives: cfg.lives, tokens: [0, 0, 0, 0], rolls: 0, isWin: false });
        }
        emit(t, 'playerObject', playerObject(t));
      }
      emit(t, 'startRoundWaiting', String(left));
      if (left-- === 0) { clearInterval(t.clock); start(t); }
    }, 1000);
  }

  function start(t) {
    if (active(t).length < 2) return end(t, active(t)[0]);
    t.started = true;
    for (const s of humans(t)) s.user.totalWallet -= t.entry;
    if (t.quick) t.seats.forEach(s => { s.tokens = [1, 1, 1, 1]; });
    t.turn = Math.floor(Math.random() * t.seats.length);
    if (t.seats[t.turn].status !== 'Active') return nextTurn(t, false);
    beginTurn(t);
  }

  function beginTurn(t) {
    const s = t.seats[t.turn];
    t.dice = dice();
    t.rolled = t.moved = false;
    t.turnNo = (t.turnNo || 0) + 1;
    emit(t, 'playerObject', playerObject(t));
    let left = cfg.turnSeconds;
    const tick = () => {
      emit(t, 'rollDiceTimer', String(left));
      if (left-- > 0) return;
      clearInterval(t.clock);
      if (--s.lives <= 0) s.status = 'Out';
      nextTurn(t, false);
    };
    clearInterval(t.clock);
    t.clock = setInterval(tick, 1000);
    tick();
    if (s.bot) later(t, 600 + Math.random() * 400, () => roll(t, s));
  }

  function roll(t, s) {
    if (t.finished || t.seats[t.turn] !== s || t.rolled) return;
    t.rolled = true;
    s.rolls++;
    emit(t, 'diceResult', { userId: s.userId, diceNumber: t.dice });
    const choices = movable(s, t.dice);
    const turnNo = t.turnNo;
    if (choices.length === 0) {
      clearInterval(t.clock);
      return later(t, 1500, () => t.turnNo === turnNo && nextTurn(t, false));
    }
    if (s.bot) {
      const score = i => victims(t, s, target(s, i, t.dice)).length * 1000 + (target(s, i, t.dice) === END ? 500 : 0) + (s.tokens[i] === 0 ? 100 : 0) + s.tokens[i];
      later(t, 900, () => move(t, s, choices.reduce((a, b) => score(b) > score(a) ? b : a)));
    }
  }

  function move(t, s, i) {
    if (t.finished || t.seats[t.turn] !== s || !t.rolled || t.moved || !movable(s, t.dice).includes(i)) return;
    t.moved = true;
    clearInterval(t.clock);
    const steps = s.tokens[i] === 0 ? 1 : t.dice;
    const caught = victims(t, s, target(s, i, t.dice)).map(v => ({ ...v, at: v.o.tokens[v.i] }));
    s.tokens[i] = target(s, i, t.dice);
    caught.forEach(v => { v.o.tokens[v.i] = 0; });
    emit(t, 'moveTokenResult', { userId: s.userId, tokenIndex: i, diceNum: t.dice });
    // The next turn waits for the clients' walk (0.2 s a step) and the capture's animation (the captured token
    // walks back 0.03 s a square).
    const turnNo = t.turnNo;
    later(t, 500 + steps * 200 + (caught.length ? 1300 + 30 * Math.max(...caught.map(v => v.at)) : 0), () => {
      if (t.turnNo !== turnNo) return;
      if (s.tokens.every(p => p === END)) return end(t, s);
      nextTurn(t, t.dice === 6 || caught.length > 0 || s.tokens[i] === END);
    });
  }

  function nextTurn(t, again) {
    clearInterval(t.clock);
    if (t.finished) return;
    const players = active(t);
    if (players.length < 2) return end(t, players[0]);
    if (t.quick && players.every(s => s.rolls >= cfg.quickRolls)) {
      const steps = s => s.tokens.reduce((a, b) => a + b, 0);
      return end(t, players.reduce((a, b) => steps(b) > steps(a) ? b : a));
    }
    if (!again || t.seats[t.turn].status !== 'Active' || (t.quick && t.seats[t.turn].rolls >= cfg.quickRolls)) {
      do t.turn = (t.turn + 1) % t.seats.length;
      while (t.seats[t.turn].status !== 'Active' || (t.quick && t.seats[t.turn].rolls >= cfg.quickRolls));
    }
    beginTurn(t);
  }

  function end(t, winner) {
    stop(t);
    t.finished = true;
    humans(t).forEach(s => { if (s.user.lastRoomId === t.id) s.user.lastRoomId = ''; });
    if (!winner) return tables.delete(t.id);
    winner.isWin = true;
    emit(t, 'playerObject', playerObject(t));
    if (winner.bot || !t.started) return later(t, 60000, () => tables.delete(t.id));
    t.quiz = cfg.quiz[Math.floor(Math.random() * cfg.quiz.length)];
    t.winner = winner;
    // The winner's screen opens 2 s after the result; the quiz follows it.
    later(t, 3500, () => {
      const { answer, ...question } = t.quiz;
      emit(t, 'quiz', question);
      let left = cfg.quizSeconds;
      t.clock = setInterval(() => {
        emit(t, 'gameOverTime', String(left));
        if (left-- > 0) return;
        clearInterval(t.clock);
        settle(t, false);
      }, 1000);
    });
  }

  function settle(t, won) {
    if (t.settled) return;
    t.settled = true;
    clearInterval(t.clock);
    if (won) t.winner.user.totalWallet += t.entry * t.seats.length * (1 - t.commission / 100);
    else humans(t).forEach(s => { s.user.totalWallet += t.entry; });
    later(t, 60000, () => tables.delete(t.id));
  }

  function leave(t, s) {
    if (t.finished) return;
    if (!t.started) {
      t.seats.splice(t.seats.indexOf(s), 1);
      s.user.lastRoomId = '';
      if (humans(t).length === 0) { stop(t); tables.delete(t.id); } else emit(t, 'playerObject', playerObject(t));
      return;
    }
    s.status = 'Left';
    s.user.lastRoomId = '';
    if (t.seats[t.turn] === s) nextTurn(t, false);
    else if (active(t).length < 2) end(t, active(t)[0]);
    else emit(t, 'playerObject', playerObject(t));
  }

  const details = (t, success, message) => [{ success: success ? '1' : '0', message, roomId: t ? t.roomId : '',
    betValue: t ? t.entry : 0, players: t ? t.players : 0, gameMode: t ? (t.quick ? 'Quick' : 'Classic') : '', tableId: t ? t.id : '' }];

  setInterval(() => server.emit('pong', String(Date.now())), 1000);

  server.on('connection', socket => {
    const user = ctx.findUser(socket.handshake.query.token);
    if (!user) return socket.disconnect(true);
    const mine = body => {
      const t = tables.get(String(body && body.tableId));
      return t && t.seats.find(s => s.userId === String(user.userId) && s.status === 'Active') ? t : null;
    };
    const me = t => t.seats.find(s => s.userId === String(user.userId));

    socket.on('doLogin', () => {});
    socket.on('joinRoom', body => {
      let t = [...tables.values()].find(x => !x.isPrivate && !x.started && x.roomId === String(body.roomId)
        && x.players === Number(body.players) && x.quick === (body.gameMode === 'Quick') && x.seats.length < x.players);
      const fresh = !t;
      if (fresh) t = newTable(body, false);
      seat(t, user, socket);
      emit(t, 'playerObject', playerObject(t));
      if (fresh) waitForPlayers(t);
    });
    socket.on('createPrivateRoom', body => socket.emit('getPrivateRoomDetails', details(newTable(body, true), true, 'Room created')));
    socket.on('getPrivateRoomDetails', body => {
      const t = tables.get(String(body && body.tableId).toUpperCase());
      const open = t && t.isPrivate && !t.started && t.seats.length < t.players;
      socket.emit('getPrivateRoomDetails', open ? details(t, true, 'Room details') : details(null, false, 'Room details not found'));
    });
    socket.on('joinPrivateRoom', body => {
      const t = tables.get(String(body && body.tableId).toUpperCase());
      if (!t || !t.isPrivate || t.started || (t.seats.length >= t.players && !me(t))) return socket.emit('getPrivateRoomDetails', details(null, false, 'Room details not found'));
      seat(t, user, socket);
      emit(t, 'playerObject', playerObject(t));
      if (t.seats.length === t.players) later(t, 1000, () => start(t));
    });
    socket.on('diceRoll', body => { const t = mine(body); if (t) roll(t, me(t)); });
    socket.on('moveToken', body => { const t = mine(body); if (t) move(t, me(t), Number(body.tokenIndex)); });
    socket.on('leftFromTable', body => {
      socket.emit('successEvent', { type: 'leftFromTable', message: 'Left the table' });
      const t = tables.get(String(body && body.tableId));
      if (t && me(t)) { socket.leave(roomName(t)); leave(t, me(t)); }
    });
    socket.on('sendMessage', body => {
      const t = tables.get(String(body && body.tableId));
      if (!t || !me(t)) return;
      emit(t, 'sendMessage', { from: String(user.userId), to: String(body.to), title: String(body.title), desc: String(body.desc) });
      const bot = t.seats.find(s => s.bot && s.status === 'Active');
      if (bot) later(t, 1500, () => emit(t, 'sendMessage', { from: bot.userId, to: bot.userId, title: 'e', desc: String(Math.floor(Math.random() * 8)) }));
    });
    socket.on('userReconnect', body => {
      const t = tables.get(String(body && body.tableId));
      const s = t && !t.finished && me(t);
      if (!s || s.status !== 'Active') return socket.emit('userReconnectMsg', { message: 'Match is over' });
      seat(t, user, socket);
      socket.emit('userReconnectMsg', { message: 'Reconnect success' });
      socket.emit('playerObject', playerObject(t));
    });
    socket.on('submitQuizAns', body => {
      const t = tables.get(String(body && body.tableId));
      if (!t || !t.quiz || t.settled || t.winner.user !== user) return;
      const won = body.answer === t.quiz.answer;
      socket.emit('submitQuizAnsRes', { answer: t.quiz.answer, success: won ? 1 : 0 });
      settle(t, won);
    });
    socket.on('disconnect', () => tables.forEach(t => { const s = me(t); if (s && s.socket === socket) s.socket = null; }));
  });
};
