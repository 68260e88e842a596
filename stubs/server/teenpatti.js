// Server stand-in, TeenPatti area: the room list (HTTP, port 3000) and the Teen Patti tables (socket.io, port 3014).
// A table seats the real players who join a room and the room's stand-in players, who bet, see, ask for side
// shows, show and pack by plain rules. Hands: start countdown, boot, deal, turns, show or side show, result by
// Teen Patti hand ranks, winner paid the pot less the room's commission, game-over countdown.
module.exports = function (ctx) {
  const { data, route, io, PORTS } = ctx;
  const server = io.teenpatti;
  const rooms = data.teenPattiRooms;
  const START_SECONDS = 2, DEAL_SECONDS = 4, TURN_SECONDS = 20, SIDE_SHOW_SECONDS = 10, OVER_SECONDS = 5;
  const BOT_THINK_MS = 600, BONUS_AFTER_SECONDS = 6, MAX_SEATS = 5, INVITE_KEEP_MS = 60000;
  const BOT_NAMES = ['Aarav', 'Vivaan', 'Ishaan', 'Kabir', 'Riya', 'Meera', 'Anaya', 'Dev'];
  const RANKS = ['2', '3', '4', '5', '6', '7', '8', '9', '10', 'J', 'Q', 'K', 'A'];
  const HAND_NAMES = ['High Card', 'Pair', 'Color', 'Sequence', 'Pure Sequence', 'Trail'];
  const tables = new Map(), tableRooms = new Map(); // tableRooms: every table id given out, with its room
  let nextTableId = 501, nextBotId = 9001;

  route(PORTS.api, '/teenpatti/getTeenPattiRoomsDetails', () =>
    ({ success: 1, message: 'Teen Patti rooms', data: rooms.map(({ bots, ...room }) => room) }));

  // ---- cards and hand ranks ----
  function newDeck() {
    const deck = [];
    for (const s of 'CDHS') for (const r of RANKS) deck.push(r + s);
    for (let i = deck.length - 1; i > 0; i--) {
      const j = Math.floor(Math.random() * (i + 1));
      [deck[i], deck[j]] = [deck[j], deck[i]];
    }
    return deck;
  }

  // Category (0 high card .. 5 trail) and the ranks that break ties, highest first.
  // Sequences: A-K-Q is the highest, A-2-3 the second, then K-Q-J down to 4-3-2.
  function rankHand(cards) {
    const ranks = cards.map(c => RANKS.indexOf(c.slice(0, -1)) + 2).sort((a, b) => b - a);
    const flush = cards.every(c => c.slice(-1) === cards[0].slice(-1));
    const akq = ranks[0] === 14 && ranks[1] === 13 && ranks[2] === 12;
    const a23 = ranks[0] === 14 && ranks[1] === 3 && ranks[2] === 2;
    const run = a23 || (ranks[0] - ranks[1] === 1 && ranks[1] - ranks[2] === 1);
    if (ranks[0] === ranks[2]) return { category: 5, key: [ranks[0]] };
    if (run) return { category: flush ? 4 : 3, key: [akq ? 15 : a23 ? 14 : ranks[0]] };
    if (flush) return { category: 2, key: ranks };
    if (ranks[0] === ranks[1] || ranks[1] === ranks[2]) return { category: 1, key: [ranks[1], ranks[0] === ranks[1] ? ranks[2] : ranks[0]] };
    return { category: 0, key: ranks };
  }

  function compareHands(a, b) {
    const x = rankHand(a), y = rankHand(b);
    if (x.category !== y.category) return x.category - y.category;
    for (let i = 0; i < x.key.length; i++) if (x.key[i] !== y.key[i]) return x.key[i] - y.key[i];
    return 0;
  }

  function cardDetails(cards) {
    if (cards.length < 3) return { name: '', desc: '', score: 0 };
    const r = rankHand(cards);
    return { name: HAND_NAMES[r.category], desc: HAND_NAMES[r.category] + ' ' + cards.join(' '),
      score: r.key.reduce((s, k) => s * 16 + k, r.category) };
  }

  // ---- players and tables ----
  function seat(table, p) {
    Object.assign(p, { tableId: table.id, roomId: table.room.teenPattiRoomId, minLimit: table.room.minLimit,
      maxLimit: table.room.maxLimit, potLimit: table.room.potLimit, isStart: false, isWaiting: table.phase !== 'waiting' && table.phase !== 'starting',
      totalSpend: 0, totalWin: 0, turnCount: 0 });
    resetHand(p);
    table.players.push(p);
  }

  function resetHand(p) {
    Object.assign(p, { isTurn: false, isWin: false, isFold: false, isBlind: false, isShow: false, isLeft: false,
      currentBet: 0, turnCount: 0, winningAmount: 0, isSideShowUserId: '', cards: [], askedSideShow: false });
  }

  function newTable(room) {
    const table = { id: nextTableId++, room, players: [], phase: 'waiting', count: 0, pot: 0, stake: room.minLimit,
      lastBet: 0, lastBetType: 'Blind', dealer: -1, turn: null, sideShow: null, aloneSeconds: 0, keepUntil: 0 };
    for (let i = 0; i < room.bots; i++) {
      const id = nextBotId++;
      seat(table, { userId: id, userName: BOT_NAMES[id % BOT_NAMES.length], profile_img: 'Avatars/' + (id % 5 + 1),
        coins: 50000, bot: true });
    }
    table.timer = setInterval(() => tick(table), 1000);
    tables.set(table.id, table);
    tableRooms.set(table.id, room);
    return table;
  }

  function closeTable(table) {
    clearInterval(table.timer);
    clearTimeout(table.botTimer);
    tables.delete(table.id);
  }

  const humans = table => table.players.filter(p => !p.bot);
  const live = table => table.players.filter(p => p.isStart && !p.isFold && !p.isLeft);
  const roomName = table => 'teenpatti-table-' + table.id;
  const userOf = id => data.users.find(u => String(u.userId) === String(id));
  const tableOf = userId => [...tables.values()].find(t => t.players.some(p => !p.bot && String(p.userId) === String(userId)));
  const playerIn = (table, userId) => table && table.players.find(p => String(p.userId) === String(userId));

  function view(p) {
    return {
      userId: p.userId, profile_img: p.profile_img, socketId: p.socket ? p.socket.id : '', tableId: p.tableId,
      roomId: p.roomId, userName: p.userName, coins: p.coins, playerType: p.bot ? 'Bot' : 'Real', minLimit: p.minLimit,
      maxLimit: p.maxLimit, potLimit: p.potLimit, totalBets: p.totalSpend, totalNotPlayCount: 0, isTurn: p.isTurn,
      isWin: p.isWin, isDeductCoins: p.isStart, dataWaiting: false, isRematch: '', isBet: p.currentBet > 0,
      isBlocked: false, isStart: p.isStart, isFold: p.isFold, isBlind: p.isBlind, isGameBlock: false,
      isDisconnet: !p.bot && !p.socket, isLeft: p.isLeft, turnCount: p.turnCount, isDealer: false, nextDealer: false,
      isStandUp: false, currentBet: p.currentBet, score: cardDetails(p.cards).score, cardDetails: cardDetails(p.cards),
      isBuyIn: '', isShow: p.isShow, isSideShowUserId: p.isSideShowUserId, cards: p.cards, isWaiting: p.isWaiting,
      winningAmount: p.winningAmount, isAutoPlay: false, totalWin: p.totalWin, totalSpend: p.totalSpend
    };
  }

  const emit = (table, event, payload) => server.to(roomName(table)).emit(event, payload);
  const sendPlayers = table => emit(table, 'playerObject', table.players.map(view));
  const betReply = (table, p, amount, message) => ({ userId: String(p.userId), lastBet: amount,
    lastBetType: table.lastBetType, totalPotAmount: table.pot, message });

  function setCoins(p, coins) {
    p.coins = coins;
    const user = !p.bot && userOf(p.userId);
    if (user) user.totalWallet = coins;
  }

  // ---- the hand ----
  function tick(table) {
    if (table.phase === 'waiting') {
      if (!humans(table).length) return Date.now() > table.keepUntil && closeTable(table);
      if (table.players.length < 2) return ++table.aloneSeconds === BONUS_AFTER_SECONDS && giveBonus(table);
      table.phase = 'starting';
      table.count = START_SECONDS;
    }
    if (table.phase === 'starting') {
      if (!humans(table).length || table.players.length < 2) { table.phase = 'waiting'; return; }
      if (table.count > 0) return emit(table, 'startGameTimmer', table.count--);
      return startHand(table);
    }
    if (table.phase === 'dealing') {
      if (table.count > 0) return emit(table, 'cardDistributeTimmer', table.count--);
      return beginTurn(table, nextLive(table, table.dealer));
    }
    if (table.phase === 'turn' || table.phase === 'sideshow') {
      if (table.count > 0) return emit(table, 'callTimmer', table.count--);
      if (table.phase === 'sideshow') return answerSideShow(table, table.sideShow.to, 'No');
      return fold(table, table.turn);
    }
    if (table.phase === 'over') {
      if (table.count > 0) return emit(table, 'gameOverTimmer', table.count--);
      return endHand(table);
    }
  }

  function giveBonus(table) {
    const p = humans(table)[0];
    const amount = table.room.minLimit;
    setCoins(p, p.coins + amount);
    if (p.socket) p.socket.emit('bonus', { amount, message: 'Player not found' });
  }

  function startHand(table) {
    const boot = table.room.minLimit;
    for (const p of table.players) {
      resetHand(p);
      if (p.bot && p.coins < boot * 20) p.coins = 50000;
      p.isWaiting = p.coins < boot;
      p.isStart = !p.isWaiting;
    }
    const players = live(table);
    if (players.length < 2) { table.phase = 'waiting'; return sendPlayers(table); }
    const deck = newDeck();
    for (const p of players) {
      setCoins(p, p.coins - boot);
      p.totalSpend += boot;
      p.cards = deck.splice(0, 3);
    }
    Object.assign(table, { pot: boot * players.length, stake: boot, lastBet: boot, lastBetType: 'Blind', sideShow: null });
    // The first hand is dealt by the first real player, so the seats after him open the betting.
    table.dealer = table.dealer < 0 ? table.players.indexOf(humans(table)[0]) : nextLive(table, table.dealer).index;
    emit(table, 'betData', { userId: '0', lastBet: boot, lastBetType: 'Blind', totalPotAmount: table.pot, message: 'Boot collected' });
    nextLive(table, table.dealer).player.isTurn = true;
    sendPlayers(table);
    table.phase = 'dealing';
    table.count = DEAL_SECONDS;
  }

  // The next player still in the hand after seat index `from`, in seat order.
  function nextLive(table, from) {
    const n = table.players.length;
    for (let i = 1; i <= n; i++) {
      const index = (from + i + n) % n, player = table.players[index];
      if (player.isStart && !player.isFold && !player.isLeft) return { index, player };
    }
    return { index: -1, player: null };
  }

  function previousLive(table, p) {
    const n = table.players.length, at = table.players.indexOf(p);
    for (let i = 1; i < n; i++) {
      const player = table.players[(at - i + n) % n];
      if (player.isStart && !player.isFold && !player.isLeft) return player;
    }
    return null;
  }

  function beginTurn(table, next) {
    if (!next.player) return;
    for (const p of table.players) p.isTurn = p === next.player;
    table.turn = next.player;
    table.phase = 'turn';
    table.count = TURN_SECONDS;
    sendPlayers(table);
    if (next.player.bot) {
      clearTimeout(table.botTimer);
      table.botTimer = setTimeout(() => botTurn(table, next.player), BOT_THINK_MS);
    }
  }

  function endTurn(table, p) {
    p.turnCount++;
    if (live(table).length < 2) return finish(table, live(table), false);
    if (table.pot >= table.room.potLimit) return finish(table, best(live(table)), true);
    beginTurn(table, nextLive(table, table.players.indexOf(p)));
  }

  function best(players) {
    let winners = [players[0]];
    for (const p of players.slice(1)) {
      const c = compareHands(p.cards, winners[0].cards);
      if (c > 0) winners = [p];
      else if (c === 0) winners.push(p);
    }
    return winners;
  }

  // The winners share the pot; each is paid his share less the room's commission.
  function finish(table, winners, isShow) {
    clearTimeout(table.botTimer);
    const share = table.pot / winners.length;
    const net = share - share * table.room.adminCommission / 100;
    for (const p of table.players) {
      p.isTurn = false;
      if (isShow && p.isStart && !p.isFold && !p.isLeft) p.isShow = true;
    }
    for (const p of winners) {
      p.isWin = true;
      p.winningAmount = share;
      p.totalWin += net;
      setCoins(p, p.coins + net);
    }
    Object.assign(table, { pot: 0, turn: null, sideShow: null, phase: 'over', count: OVER_SECONDS });
    sendPlayers(table);
    const bot = table.players.find(p => p.bot && !winners.includes(p));
    if (bot && winners.some(p => !p.bot)) chat(table, bot, 'Well played ' + winners[0].userName + '!');
  }

  function endHand(table) {
    for (const p of table.players.filter(p => !p.bot && (p.isLeft || !p.socket))) removePlayer(table, p);
    for (const p of table.players) { resetHand(p); p.isStart = false; p.isWaiting = false; }
    table.phase = 'waiting';
    table.aloneSeconds = 0;
    sendPlayers(table);
  }

  function removePlayer(table, p) {
    const index = table.players.indexOf(p);
    table.players.splice(index, 1);
    if (index <= table.dealer) table.dealer--;
    if (p.socket) p.socket.leave(roomName(table));
    p.socket = null;
  }

  // ---- moves ----
  function allowedBet(table, p, amount) {
    const low = p.isBlind ? table.stake * 2 : table.stake;
    return amount >= Math.min(low, table.room.maxLimit) && amount <= Math.min(low * 2, table.room.maxLimit);
  }

  function pay(table, p, amount, message) {
    if (amount > p.coins) {
      if (p.socket) p.socket.emit('betData', betReply(table, p, table.lastBet, 'In-sufficiant Balance'));
      return false;
    }
    setCoins(p, p.coins - amount);
    p.totalSpend += amount;
    p.currentBet = amount;
    table.pot += amount;
    table.lastBet = amount;
    table.lastBetType = p.isBlind ? 'Seen' : 'Blind';
    table.stake = p.isBlind ? amount / 2 : amount;
    emit(table, 'betData', betReply(table, p, amount, message));
    return true;
  }

  function bet(table, p, amount) {
    if (table.phase !== 'turn' || table.turn !== p) return;
    if (!allowedBet(table, p, amount)) {
      if (p.socket) p.socket.emit('betData', betReply(table, p, table.lastBet, 'Bet Value Not proper'));
      return;
    }
    if (pay(table, p, amount, p.isBlind ? 'Chaal' : 'Blind')) endTurn(table, p);
  }

  function see(table, p) {
    if (!p.isStart || p.isFold || p.isBlind) return;
    p.isBlind = true;
    sendPlayers(table);
  }

  // A player asked for a side show who packs meanwhile ends the asker's turn.
  function fold(table, p) {
    if (!p.isStart || p.isFold) return;
    p.isFold = true;
    const sideShow = table.sideShow;
    if (sideShow && (sideShow.from === p || sideShow.to === p)) {
      Object.assign(table, { sideShow: null, phase: 'turn' });
      sideShow.to.isSideShowUserId = '';
      if (sideShow.to === p) return endTurn(table, sideShow.from);
    }
    if (live(table).length < 2) return finish(table, live(table), false);
    if (table.turn === p) return endTurn(table, p);
    sendPlayers(table);
  }

  function show(table, p, amount) {
    if (table.phase !== 'turn' || table.turn !== p || live(table).length !== 2) return;
    if (!allowedBet(table, p, amount) || !pay(table, p, amount, 'Show')) return;
    const other = live(table).find(q => q !== p);
    // Equal hands: the player who asked for the show loses.
    finish(table, [compareHands(p.cards, other.cards) > 0 ? p : other], true);
  }

  function askSideShow(table, p, targetId, amount, message) {
    const target = previousLive(table, p);
    if (table.phase !== 'turn' || table.turn !== p || !p.isBlind || live(table).length <= 2 || !target
      || !target.isBlind || String(target.userId) !== String(targetId) || !allowedBet(table, p, amount)) return;
    if (!pay(table, p, amount, 'Side show')) return;
    p.askedSideShow = true;
    target.isSideShowUserId = String(p.userId);
    table.sideShow = { from: p, to: target };
    table.phase = 'sideshow';
    table.count = SIDE_SHOW_SECONDS;
    sendPlayers(table);
    emit(table, 'sideShowRequest', { userId: String(p.userId), sideShowUserId: String(target.userId), tableId: table.id,
      showingMessage: message || p.userName + ' sent side show request to ' + target.userName });
    if (target.bot) setTimeout(() => answerSideShow(table, target, 'Yes'), BOT_THINK_MS);
  }

  // Accepted: the weaker hand packs, and on equal hands the player who asked. Either way his turn ends.
  function answerSideShow(table, p, isAccept, message) {
    const sideShow = table.sideShow;
    if (table.phase !== 'sideshow' || !sideShow || sideShow.to !== p) return;
    const { from, to } = sideShow;
    to.isSideShowUserId = '';
    table.sideShow = null;
    emit(table, 'sideShowRequestFromUser', { userId: String(to.userId), tableId: table.id, isAccept,
      showingMessage: message || to.userName + (isAccept === 'Yes' ? ' accepted' : ' cancelled') + ' side show request' });
    let result = { isAccept, winnerUserId: 0, lossUserId: 0 };
    if (isAccept === 'Yes') {
      const loser = compareHands(from.cards, to.cards) > 0 ? to : from;
      const winner = loser === from ? to : from;
      loser.isFold = true;
      result = { isAccept, winnerUserId: winner.userId, lossUserId: loser.userId };
    }
    for (const q of [from, to]) if (q.socket) q.socket.emit('sideShowWinnerData', result);
    table.phase = 'turn';
    endTurn(table, from);
  }

  // Stand-in players: blind on their first turn, they see on the second; seen, they show when two are left, ask
  // a real player before them for a side show once, else chaal; from their fourth turn they pack without a pair.
  function botTurn(table, bot) {
    if (table.phase !== 'turn' || table.turn !== bot) return;
    if (bot.turnCount >= 1 && !bot.isBlind) see(table, bot);
    const stake = bot.isBlind ? table.stake * 2 : table.stake;
    const amount = Math.min(stake, table.room.maxLimit);
    const previous = previousLive(table, bot);
    if (amount > bot.coins || (bot.turnCount >= 3 && rankHand(bot.cards).category === 0)) return fold(table, bot);
    if (bot.isBlind && live(table).length === 2) return show(table, bot, amount);
    if (bot.isBlind && !bot.askedSideShow && live(table).length > 2 && previous && !previous.bot && previous.isBlind)
      return askSideShow(table, bot, previous.userId, amount);
    bet(table, bot, amount);
  }

  function chat(table, p, desc) {
    emit(table, 'sendMessage', { tableId: table.id, from: String(p.userId), to: '0', title: '', desc });
  }

  // ---- joining and leaving ----
  function join(socket, user, room, table) {
    leave(user.userId, false);
    table = table || [...tables.values()].find(t => t.room === room && t.id !== user.lastTableId
      && t.players.length < MAX_SEATS) || newTable(room);
    const p = { userId: user.userId, userName: user.userName, profile_img: 'Avatars/' + (user.userId % 5 + 1),
      coins: user.totalWallet, socket };
    seat(table, p);
    socket.join(roomName(table));
    sendPlayers(table);
    const bot = table.players.find(q => q.bot);
    if (bot) setTimeout(() => tables.has(table.id) && chat(table, bot, 'Welcome ' + user.userName + '!'), BOT_THINK_MS);
  }

  function leave(userId, tellLeaver) {
    const table = tableOf(userId);
    const p = playerIn(table, userId);
    if (!p) return;
    const socket = p.socket;
    emit(table, 'leaveTable', { userId: String(userId), tableId: table.id });
    if (p.isStart && !p.isFold) { p.isLeft = true; fold(table, p); }
    const user = userOf(userId);
    if (user) user.lastTableId = table.id;
    removePlayer(table, p);
    sendPlayers(table);
    if (tellLeaver && socket) socket.emit('playerObject', []);
    if (!humans(table).length) closeTable(table);
  }

  // A stand-in friend at a table of the first room invites a player who is in none.
  function invite(socket, user) {
    if (tableOf(user.userId)) return;
    const room = rooms[0];
    const table = newTable(room);
    table.keepUntil = Date.now() + INVITE_KEEP_MS;
    const { bots, ...roomData } = room;
    socket.emit('notification', { type: 'inviteFriend', message: table.players[0].userName + ' invited you',
      data: { senderName: table.players[0].userName, tableId: String(table.id), roomData: JSON.stringify(roomData) } });
  }

  server.on('connection', socket => {
    const query = socket.handshake.query;
    const user = ctx.findUser(query.token) || userOf(query.playerId);
    if (!user) return socket.disconnect(true);
    const mine = () => { const t = tableOf(user.userId); return { table: t, p: playerIn(t, user.userId) }; };
    const onTable = (handler) => body => { const { table, p } = mine(); if (table && p) handler(table, p, body || {}); };

    // A new login replaces a connection still open elsewhere: that session leaves its table.
    socket.on('doLogin', () => {
      const { p } = mine();
      if (p && p.socket && p.socket !== socket && p.socket.connected) leave(user.userId, false);
      socket.emit('doLoginRes', { userId: String(user.userId), message: 'Login success' });
      setTimeout(() => socket.connected && invite(socket, user), 1500);
    });
    // The client keeps the id of the table it sat at as its room id (a switch asks with it): a table's id names its room.
    socket.on('joinRoom', body => {
      const id = String(body && body.roomId);
      const room = rooms.find(r => String(r.teenPattiRoomId) === id) || tableRooms.get(Number(id));
      if (room) join(socket, user, room);
    });
    socket.on('joinInviteRoom', body => {
      const table = tables.get(Number(body && body.tableId));
      const room = table ? table.room : rooms.find(r => String(r.teenPattiRoomId) === String(body && body.roomId));
      if (room) join(socket, user, room, table && table.players.length < MAX_SEATS ? table : null);
    });
    socket.on('takeBet', onTable((table, p, body) => bet(table, p, Number(body.coins))));
    // The others hear of a player's stake change with the table's last bet and pot.
    socket.on('increaseBet', onTable((table, p) =>
      socket.to(roomName(table)).emit('lastBetData', betReply(table, p, table.lastBet, 'Stake changed'))));
    socket.on('seenCards', onTable((table, p) => see(table, p)));
    socket.on('foldCard', onTable((table, p) => fold(table, p)));
    socket.on('showCards', onTable((table, p, body) => show(table, p, Number(body.coins))));
    socket.on('sideShowRequest', onTable((table, p, body) => askSideShow(table, p, body.sideShowUserId, Number(body.coins), body.showingMessage)));
    socket.on('sideShowRequestFromUser', onTable((table, p, body) => answerSideShow(table, p, body.isAccept === 'Yes' ? 'Yes' : 'No', body.showingMessage)));
    socket.on('sendMessage', onTable((table, p, body) => emit(table, 'sendMessage',
      { tableId: table.id, from: String(p.userId), to: String(body.to || '0'), title: body.title || '', desc: String(body.desc || '') })));
    // A leave is taken as it arrives: socket.io drops an event whose handler would run after a disconnect that
    // came right behind it, as when the client leaves and closes at once.
    socket.use(([event], next) => event === 'leaveTable' ? leave(user.userId, true) : next());
    // A player back on a new connection takes his seat again with it (whatever table id the request names).
    socket.on('userReconnect', () => {
      const { table, p } = mine();
      if (!p) return socket.emit('userReconnect', { success: 0, message: 'No running game found' });
      if (p.socket && p.socket !== socket) p.socket.leave(roomName(table));
      p.socket = socket;
      socket.join(roomName(table));
      socket.emit('userReconnect', { success: 1, message: 'Reconnect Success', tableId: String(table.id) });
      socket.emit('playerObject', table.players.map(view));
      socket.emit('lastBetData', betReply(table, p, table.lastBet, 'Reconnected'));
    });
    socket.on('disconnect', () => {
      const { p } = mine();
      if (p && p.socket === socket) p.socket = null;
    });
  });
};
