// Server stand-in, Rummy area: the user record, the saved running tables and the room list (HTTP, port 3000), the
// game actions (HTTP, port 3013) and the 13-card Rummy tables (socket.io, port 3013). A table seats the players who
// join a room; when its waiting countdown is nearly over, stand-in opponents take the empty seats. They pick and
// discard by plain rules (take the open card when it lowers their hand's points, throw the card that helps their
// groups least) and declare when their hand is valid. Rounds: toss, deal, wild joker, turns with a timer, drop, show
// and declare, results with points computed from the declared groups by the same rules the client shows. Point
// tables play one round; Pool tables play until one player is left under the limit (rejoin and split between
// rounds); Deal tables play their number of deals.
const crypto = require('crypto');

module.exports = function (ctx) {
  const { data, route, io, PORTS } = ctx;
  const server = io.rummy;
  const rooms = data.rummyRooms;
  const API = PORTS.api, GAME = PORTS.rummy;
  const TOSS_TIMER = 10, TOSS_SECONDS = 4, SLACK = 3, SHOW_SECONDS = 30, SUBMIT_SECONDS = 20;
  const NEXT_ROUND_SECONDS = 15, GAME_OVER_SECONDS = 6, BOT_THINK_MS = 700, MISSED_TURNS_TO_DROP = 3, MAX_POINTS = 80;
  const BOT_NAMES = ['Arjun', 'Meera', 'Kabir', 'Riya', 'Dev', 'Anaya', 'Rohan', 'Isha'];
  const JOKER = 13, ACE = 12, TEN = 8;
  const tables = new Map();
  const progress = new Map();
  let nextTableId = 7001, nextBotId = 900001;

  // ---- HTTP: user, running tables, rooms, token ----
  const fail = message => ({ success: 0, message, data: null });
  const publicUser = u => { const { password, token, ...rest } = u; return rest; };
  // A token the server does not know (an older login) counts as expired; no token at all as unauthorized.
  const denied = req => (req.headers['authorization'] || '').replace(/^Bearer\s*/i, '') ? fail('jwt expired') : fail('Unauthorized');

  route(API, '/user/getUserDetails', (body, { req, user }) =>
    user ? { success: 1, message: 'User details', data: publicUser(user) } : denied(req));

  route(API, '/user/getPlayerProgress', (body, { req, user }) =>
    user ? { success: 1, message: 'Player progress', data: { userId: String(user.userId), data: progress.get(String(user.userId)) || { runningGames: [] } } } : denied(req));

  route(API, '/user/updatePlayerProgress', (body, { req, user }) => {
    if (!user) return denied(req);
    progress.set(String(user.userId), body.data || { runningGames: [] });
    return { success: 1, message: 'Player progress saved', data: null };
  });

  route(API, '/rummy/getRummyRoomsDetails', (body, { req, user }) =>
    user ? { success: 1, message: 'Rummy rooms', data: rooms } : denied(req));

  // A refresh request carries no credentials, so the stand-in cannot tell whose session to renew.
  route(API, '/user/generateToken', () => fail('Login session expired, please log in again'));

  // ---- cards and the rules (the same as the client's CardsPointCalculator) ----
  // A card is { cardIndex, num, type }: num 1 Ace, 2-10, 11 J, 12 Q, 13 K, 0 printed joker; type 0 club, 1 diamond,
  // 2 heart, 3 spade, 4 joker. Ranks run Two = 0 .. Ace = 12, Joker = 13.
  const rankOf = c => c.num === 0 ? JOKER : c.num === 1 ? ACE : c.num - 2;
  const wildOf = wild => wild === JOKER ? ACE : wild;
  const isJoker = (c, wild) => rankOf(c) === JOKER || rankOf(c) === wildOf(wild);
  const cardPoint = (c, wild) => isJoker(c, wild) ? 0 : rankOf(c) >= TEN ? 10 : rankOf(c) + 2;
  const sum = (cards, wild) => cards.reduce((s, c) => s + cardPoint(c, wild), 0);
  const card = c => ({ cardIndex: c.cardIndex, num: c.num, type: c.type });

  function newDeck(decks) {
    const deck = [];
    for (let d = 0; d < decks; d++) {
      for (let type = 0; type < 4; type++) for (let num = 1; num <= 13; num++) deck.push({ cardIndex: d * 54 + type * 13 + num - 1, num, type });
      deck.push({ cardIndex: d * 54 + 52, num: 0, type: 4 }, { cardIndex: d * 54 + 53, num: 0, type: 4 });
    }
    for (let i = deck.length - 1; i > 0; i--) {
      const j = Math.floor(Math.random() * (i + 1));
      [deck[i], deck[j]] = [deck[j], deck[i]];
    }
    return deck;
  }

  // Rank order, printed jokers last; Aces first when the other cards sit nearer the low end (A-2-3, not K-A-2).
  function sortCards(cards) {
    const s = cards.slice().sort((a, b) => rankOf(a) - rankOf(b));
    const others = s.filter(c => rankOf(c) !== ACE && rankOf(c) !== JOKER);
    if (others.length && s.some(c => rankOf(c) === ACE) && rankOf(others[others.length - 1]) + 1 < ACE - rankOf(others[0]))
      return s.filter(c => rankOf(c) === ACE).concat(s.filter(c => rankOf(c) !== ACE));
    return s;
  }
  const nextRank = r => r === ACE ? 0 : r + 1;
  const distance = (a, b) => { const from = a === ACE && b !== ACE ? -1 : a; return b > from ? b - from - 1 : 100; };

  function isLondon(g) {
    return g.length >= 3 && g.every(c => rankOf(c) === rankOf(g[0]) && c.type === g[0].type);
  }
  function isPure(g) {
    if (isLondon(g)) return true;
    if (g.length < 3 || g.some(c => rankOf(c) === JOKER)) return false;
    const s = sortCards(g);
    for (let i = 1; i < s.length; i++) if (s[i].type !== s[0].type || nextRank(rankOf(s[i - 1])) !== rankOf(s[i])) return false;
    return true;
  }
  function isImpure(g, wild) {
    if (g.length < 3 || !g.some(c => isJoker(c, wild))) return false;
    const jokers = g.filter(c => isJoker(c, wild)).length;
    const s = sortCards(g.filter(c => !isJoker(c, wild)));
    if (s.length <= 1) return true;
    let d = 0;
    for (let i = 0; i < s.length - 1; i++) {
      if (s[i + 1].type !== s[0].type) return false;
      d += distance(rankOf(s[i]), rankOf(s[i + 1]));
    }
    return d <= jokers;
  }
  function isSet(g, wild) {
    if (g.length > 4 || g.length < 3) return false;
    const real = g.filter(c => !isJoker(c, wild));
    for (let i = 0; i < real.length; i++) for (let j = 0; j < real.length; j++)
      if (i !== j && (rankOf(real[i]) !== rankOf(real[j]) || real[i].type === real[j].type)) return false;
    return true;
  }

  // Points of a declared hand: needs a pure sequence; with two sequences sets are free; capped at 80.
  function evaluate(groups, wild) {
    let pure = 0, impure = 0, all = 0, invalid = 0, sets = 0;
    for (const g of groups) {
      const p = sum(g, wild);
      all += p;
      if (g.length >= 3 && isPure(g)) pure += Math.floor(g.length / 3);
      else if (g.length >= 3 && isImpure(g, wild)) impure += Math.floor(g.length / 3);
      else if (g.length >= 3 && isSet(g, wild)) sets += p;
      else invalid += p;
    }
    return Math.min(pure > 0 ? invalid + (pure + impure >= 2 ? 0 : sets) : all, MAX_POINTS);
  }

  // The declared hand in its groups: the cards cut by the group sizes, the rest as a last group.
  function cutGroups(cards, sizes) {
    const groups = [];
    let i = 0;
    for (const n of sizes || []) { if (i >= cards.length) break; groups.push(cards.slice(i, i + n)); i += n; }
    if (i < cards.length) groups.push(cards.slice(i));
    return groups;
  }

  // A stand-in's grouping: pure runs by suit, sets, pairs completed with jokers, the rest together.
  function groupHand(hand, wild) {
    const groups = [];
    const jokers = hand.filter(c => isJoker(c, wild));
    let rest = hand.filter(c => !isJoker(c, wild));
    const take = g => { groups.push(g); rest = rest.filter(c => !g.includes(c)); };
    for (let type = 0; type < 4; type++) {
      let run = [];
      for (const c of sortCards(rest.filter(c => c.type === type))) {
        const last = run[run.length - 1];
        if (last && rankOf(c) === rankOf(last)) continue;
        if (last && nextRank(rankOf(last)) !== rankOf(c)) { if (run.length >= 3) take(run); run = []; }
        run.push(c);
      }
      if (run.length >= 3) take(run);
    }
    for (let r = 0; r < 13; r++) {
      const set = [];
      for (const c of rest) if (rankOf(c) === r && !set.some(s => s.type === c.type)) set.push(c);
      if (set.length >= 3) take(set.slice(0, 4));
    }
    while (jokers.length) {
      let pair = null;
      for (const a of rest) for (const b of rest)
        if (!pair && a !== b && ((a.type === b.type && rankOf(b) - rankOf(a) >= 1 && rankOf(b) - rankOf(a) <= 2) || (rankOf(a) === rankOf(b) && a.type !== b.type))) pair = [a, b];
      if (!pair) break;
      take(pair.concat([jokers.pop()]));
    }
    if (jokers.length) groups.push(jokers);
    if (rest.length) groups.push(rest);
    return groups;
  }
  const handPoints = (hand, wild) => evaluate(groupHand(hand, wild), wild);

  // ---- tables ----
  const roomName = t => 'rummy-' + t.id;
  const isPool = t => /pool/i.test(t.room.gameType);
  const isDeal = t => /deal/i.test(t.room.gameType);
  const userOf = id => data.users.find(u => String(u.userId) === String(id));
  const seatOf = (t, userId) => t.seats.find(s => s.userId === String(userId));
  const inRound = t => t.seats.filter(s => !s.out && !s.dropped && !s.left);
  const commission = t => 1 - (t.room.adminCommission || 0) / 100;

  function newTable(room) {
    const t = { id: String(nextTableId++), room, seats: [], sockets: new Set(), state: 'waiting',
      count: room.waitingTime, round: 0, gameNumber: 1, history: [], deck: [], discards: [], turn: 0, turnCount: 0 };
    tables.set(t.id, t);
    t.timer = setInterval(() => tick(t), 1000);
    return t;
  }

  function closeTable(t) {
    clearInterval(t.timer);
    tables.delete(t.id);
  }

  function seatView(t, s, viewer) {
    return { tableId: t.id, gameNumber: t.gameNumber, userId: s.userId, userName: s.userName, profileImage: '1',
      cards: s.userId === String(viewer) ? s.cards.map(card) : [], isFirstDrop: s.dropped === 'first',
      isMiddleDrop: s.dropped === 'middle', isBlocked: false, isGameBlock: s.out || s.left, isWrongShow: !!s.wrongShow,
      isLeft: s.left, isDealer: t.seats.indexOf(s) === t.dealer, totalPoints: s.totalPoints, totalTurn: s.turns,
      bonusTime: 0, matchRound: t.round };
  }

  function emit(t, event, payload) {
    for (const socket of t.sockets) socket.emit(event, payload);
  }

  function sendPlayers(t, socket) {
    for (const s of socket ? [socket] : t.sockets) s.emit('playerObject', t.seats.map(seat => seatView(t, seat, s.data.userId)));
  }

  // The turn as the client reads it: whose turn, the last move and the three piles.
  function sendTurn(t, cardEvent, extra, socket) {
    const top = t.discards[t.discards.length - 1], under = t.discards[t.discards.length - 2];
    const turnAndCard = Object.assign({ currentTurnIndex: t.turn, totalTurnCount: t.turnCount, userId: t.seats[t.turn].userId,
      cardEvent, whichCard: false, oldOpenCard: under ? card(under) : false, previousOldOpenCard: false,
      nextcard: t.deck.length ? card(t.deck[t.deck.length - 1]) : false, openCard: top ? card(top) : false }, extra);
    for (const s of socket ? [socket] : t.sockets) s.emit('remainingCardsAndTurn', { turnAndCard });
  }

  function join(socket, user, body, room) {
    let t = body.tableId && tables.get(String(body.tableId));
    if (t && (t.state === 'over' || t.room !== room)) t = null;
    if (!t) t = [...tables.values()].find(x => x.room === room && x.state === 'waiting' && x.seats.length < room.players && !seatOf(x, user.userId));
    if (!t) t = newTable(room);
    if (!seatOf(t, user.userId)) {
      if (t.state !== 'waiting') return socket.emit('joinRoomMessage', 'This table has already started, join again');
      t.seats.push(newSeat(String(user.userId), user.userName, false));
    }
    attach(t, socket);
    socket.emit('joinRoomMessage', 'Table joined successfully');
    sendPlayers(t);
  }

  function newSeat(userId, userName, bot) {
    return { userId, userName, bot, cards: [], totalPoints: 0, turns: 0, missed: 0, dropped: null, out: false, left: false,
      rejoinCount: 0, splitRequestType: 0, paid: 0, discarded: [] };
  }

  function attach(t, socket) {
    for (const other of t.sockets) if (other.data.userId === socket.data.userId && other !== socket) t.sockets.delete(other);
    t.sockets.add(socket);
  }

  function tick(t) {
    t.count--;
    if (t.state === 'waiting') {
      if (t.count === 1) fillWithStandIns(t);
      emit(t, 'waitingCountdown', Math.max(t.count, 0));
      if (t.count <= 0 || t.seats.length >= t.room.players) startToss(t);
    } else if (t.state === 'toss') {
      emit(t, 'tosTimer', TOSS_TIMER - (TOSS_SECONDS - t.count));
      if (t.count <= 0) deal(t);
    } else if (t.state === 'playing') {
      playTick(t);
    } else if (t.state === 'show') {
      const shower = t.seats[t.turn];
      emit(t, 'showTime', { showCardData: { showCard: card(t.showCard), userId: shower.userId }, seconds: Math.max(t.count, 0) });
      if (t.count <= 0) declare(t, shower, null);
    } else if (t.state === 'submit') {
      emit(t, 'showCardTime', { showCardData: { showCard: card(t.showCard), userId: t.seats[t.turn].userId }, seconds: Math.max(t.count, 0) });
      if (t.count <= 0 || t.seats.every(s => s.submitted || s.out || s.left || s.dropped)) endRound(t, t.seats[t.turn]);
    } else if (t.state === 'result' || t.state === 'over') {
      // The results go out again after each second of the countdown but the last: rejoin and split answers show in
      // them, and the client writes the game's amounts only once the game-over countdown has begun.
      emit(t, t.state === 'over' ? 'gameOverTime' : 'nextRoundTime', Math.max(t.count, 0));
      if (t.count > 0) emit(t, 'tableResults', t.seats.map(s => resultOf(t, s)));
      if (t.count <= 0) t.state === 'over' ? closeTable(t) : deal(t);
    }
  }

  function fillWithStandIns(t) {
    while (t.seats.length < t.room.players) {
      const id = nextBotId++;
      t.seats.push(newSeat(String(id), BOT_NAMES[id % BOT_NAMES.length], true));
    }
    sendPlayers(t);
  }

  // Highest toss card plays first; the first of equal cards wins.
  function startToss(t) {
    if (t.seats.length < 2) { emit(t, 'waitingCountdown', 0); return closeTable(t); }
    const deck = newDeck(1).filter(c => c.num !== 0);
    const toss = t.seats.map(s => ({ s, c: deck.pop() }));
    const winner = toss.reduce((best, x) => rankOf(x.c) > rankOf(best.c) ? x : best, toss[0]);
    t.first = t.seats.indexOf(winner.s);
    t.dealer = (t.first + t.seats.length - 1) % t.seats.length;
    t.state = 'toss';
    t.count = TOSS_SECONDS;
    emit(t, 'tosTimer', TOSS_TIMER);
    emit(t, 'tosData', { arrayTurn: toss.map(x => ({ num: x.c.num, type: x.c.type, userId: x.s.userId, userName: x.s.userName })) });
  }

  function deal(t) {
    t.round++;
    t.deck = newDeck(t.room.numberOfDeck || 2);
    t.discards = [];
    for (const s of t.seats) {
      Object.assign(s, { cards: [], turns: 0, dropped: null, wrongShow: false, submitted: false, declared: null, gamePoints: 0, splitRequestType: 0, discarded: [] });
      if (!s.out && !s.left) s.cards = t.deck.splice(-13);
    }
    if (t.round > 1) {
      t.first = nextActive(t, t.first);
      t.dealer = (t.dealer + 1) % t.seats.length;
    } else if (isPool(t) || isDeal(t)) {
      for (const s of t.seats) pay(t, s, t.room.entryFee);
    }
    t.wild = t.deck.pop();
    t.discards.push(t.deck.pop());
    t.turn = t.first;
    t.turnCount = 0;
    t.picked = null;
    t.state = 'playing';
    startTurn(t);
    emit(t, 'jocker', card(t.wild));
    sendPlayers(t);
    sendTurn(t, false);
  }

  function nextActive(t, from) {
    for (let i = 1; i <= t.seats.length; i++) {
      const j = (from + i) % t.seats.length;
      const s = t.seats[j];
      if (!s.out && !s.left && !s.dropped) return j;
    }
    return from;
  }

  // A stand-in picks and then discards, each after a short think.
  function startTurn(t) {
    t.count = t.room.cardDropTime + SLACK;
    t.picked = null;
    const s = t.seats[t.turn], turn = t.turnId = (t.turnId || 0) + 1;
    const still = () => tables.has(t.id) && t.state === 'playing' && t.turnId === turn;
    if (s.bot) setTimeout(() => still() && botPick(t, s), BOT_THINK_MS);
    if (s.bot) setTimeout(() => still() && botDiscard(t, s), 2 * BOT_THINK_MS);
  }

  function playTick(t) {
    const s = t.seats[t.turn];
    emit(t, 'cardDropTimeCount', Math.max(t.count, 0) + ',' + t.turn + ',' + (t.room.cardDropTime + SLACK));
    if (s.bot || t.count > 0) return;
    // Time is up: a picked card goes back to the open pile, otherwise the turn just passes; a player who lets three
    // turns in a row run out is dropped.
    if (++s.missed >= MISSED_TURNS_TO_DROP) drop(t, s);
    else if (t.picked) discard(t, s, t.picked);
    else passTurn(t);
  }

  function passTurn(t) {
    t.seats[t.turn].turns++;
    t.turnCount++;
    t.turn = nextActive(t, t.turn);
    startTurn(t);
    sendPlayers(t);
    sendTurn(t, false);
  }

  // Picking: the closed deck's top, or the open pile's top (a joker there only on the table's first turn).
  function pick(t, s, fromOpen) {
    if (t.picked || s.cards.length !== 13) return 'Card already picked';
    if (fromOpen) {
      const top = t.discards[t.discards.length - 1];
      if (!top) return 'No open card';
      if (isJoker(top, rankOf(t.wild)) && t.turnCount > 0) return 'Joker cannot be picked';
      t.discards.pop();
      const owner = t.seats.find(x => x.discarded.some(d => d.card === top));
      if (owner) owner.discarded.find(d => d.card === top).isRemove = 'Yes';
      t.picked = top;
    } else {
      if (!t.deck.length) reshuffle(t);
      t.picked = t.deck.pop();
    }
    s.cards.push(t.picked);
    const top = t.discards[t.discards.length - 1], under = t.discards[t.discards.length - 2];
    sendTurn(t, 'get', { whichCard: fromOpen ? 'openCard' : 'nextcard', oldOpenCard: fromOpen ? (top ? card(top) : false) : (under ? card(under) : false),
      previousOldOpenCard: fromOpen && under ? card(under) : false });
    return null;
  }

  function reshuffle(t) {
    const top = t.discards.pop();
    t.deck = t.discards.sort(() => Math.random() - 0.5);
    t.discards = [top];
    emit(t, 'shuffleCards', {});
  }

  function discard(t, s, c) {
    s.cards.splice(s.cards.indexOf(c), 1);
    t.discards.push(c);
    s.discarded.push({ card: c, isRemove: 'No' });
    s.turns++;
    t.turnCount++;
    t.turn = nextActive(t, t.turn);
    startTurn(t);
    sendTurn(t, 'drop');
    sendPlayers(t);
  }

  // A first drop (before the player's first turn is done) or a middle drop; one player left wins the round.
  function drop(t, s) {
    s.dropped = s.turns === 0 ? 'first' : 'middle';
    s.gamePoints = s.dropped === 'first' ? t.room.firstDropPoint : t.room.middleDropPoint;
    if (t.picked && t.seats[t.turn] === s) { s.cards.splice(s.cards.indexOf(t.picked), 1); t.discards.push(t.picked); }
    const left = inRound(t);
    if (left.length === 1) return endRound(t, left[0]);
    // With only stand-ins left, the round is counted as run out: the first of them wins, the others pay full count.
    if (left.every(x => x.bot)) {
      left.slice(1).forEach(x => { x.gamePoints = MAX_POINTS; x.submitted = true; });
      return endRound(t, left[0]);
    }
    if (t.seats[t.turn] === s) passTurn(t);
    else sendPlayers(t);
  }

  function show(t, s, c) {
    s.cards.splice(s.cards.indexOf(c), 1);
    t.showCard = c;
    t.state = 'show';
    t.count = SHOW_SECONDS + SLACK;
  }

  // The shower's declaration decides the round: a valid hand wins and the others submit theirs; a wrong show
  // costs the full count and ends the round, won by the next player in turn.
  function declare(t, s, body) {
    const cards = body ? body.card : s.cards.map(card);
    const groups = body ? cutGroups(cards, body.resultStatus && body.resultStatus.groups) : groupHand(s.cards, rankOf(t.wild));
    const points = evaluate(groups, rankOf(t.wild));
    s.declared = { cards, groups: groups.map(g => g.length) };
    s.submitted = true;
    if (points === 0) {
      s.gamePoints = 0;
      t.state = 'submit';
      t.count = SUBMIT_SECONDS + SLACK;
      for (const x of inRound(t)) if (x.bot && x !== s) submit(t, x, null);
      return;
    }
    s.wrongShow = true;
    s.gamePoints = MAX_POINTS;
    for (const x of inRound(t)) if (x !== s) { x.gamePoints = 0; x.submitted = true; }
    endRound(t, t.seats[nextActive(t, t.turn)]);
  }

  function submit(t, s, body) {
    const groups = body ? cutGroups(body.card, body.resultStatus && body.resultStatus.groups) : groupHand(s.cards, rankOf(t.wild));
    s.declared = { cards: body ? body.card : groups.flat().map(card), groups: groups.map(g => g.length) };
    s.gamePoints = evaluate(groups, rankOf(t.wild));
    s.submitted = true;
  }

  function endRound(t, winner) {
    t.winner = winner;
    for (const s of t.seats) {
      if (s.out || s.left && !s.gamePoints) continue;
      if (s !== winner && !s.dropped && !s.wrongShow && !s.submitted) s.gamePoints = handPoints(s.cards, rankOf(t.wild));
      if (s === winner) s.gamePoints = 0;
      s.totalPoints += s.gamePoints;
    }
    let over = true;
    if (isPool(t)) {
      for (const s of t.seats) if (s.totalPoints >= t.room.gameOrPoint) s.out = true;
      over = t.seats.filter(s => !s.out && !s.left).length <= 1;
    } else if (isDeal(t)) {
      over = t.round >= t.room.gameOrPoint || t.seats.filter(s => !s.left).length <= 1;
    }
    if (!isPool(t) && !isDeal(t)) {
      // Point rummy: every loser pays his points at the room's point value; the winner takes it less commission.
      let won = 0;
      for (const s of t.seats) if (s !== winner) { s.winningAmount = s.gamePoints * t.room.entryFee; pay(t, s, s.winningAmount); won += s.winningAmount; }
      winner.winningAmount = won * commission(t);
      pay(t, winner, -winner.winningAmount);
    }
    if (over) finishGame(t);
    t.state = over ? 'over' : 'result';
    t.count = over ? GAME_OVER_SECONDS : NEXT_ROUND_SECONDS;
    sendResults(t);
    sendPlayers(t);
  }

  function finishGame(t) {
    if (!isPool(t) && !isDeal(t)) return;
    const standing = t.seats.filter(s => !s.out && !s.left);
    const winner = standing.sort((a, b) => a.totalPoints - b.totalPoints)[0] || t.winner;
    const prize = t.seats.reduce((n, s) => n + 1 + s.rejoinCount, 0) * t.room.entryFee * commission(t);
    for (const s of t.seats) s.winningAmount = s === winner ? prize : t.room.entryFee;
    pay(t, winner, -prize);
    t.winner = winner;
  }

  function pay(t, s, amount) {
    const user = !s.bot && userOf(s.userId);
    if (user && amount) user.totalWallet = Math.round((user.totalWallet - amount) * 100) / 100;
  }

  function resultOf(t, s) {
    const hand = s.declared ? s.declared.cards : s.cards.map(card);
    return { name: s.userName, userId: s.userId, isWinner: s === t.winner, isFirstDrop: s.dropped === 'first',
      isMiddleDrop: s.dropped === 'middle', totalPoints: s.totalPoints, matchRound: t.round, gamePoints: s.gamePoints || 0,
      round: t.round + 1, rejoinCount: s.rejoinCount, splitRequestType: s.splitRequestType, cards: hand,
      cardGroup: { groups: s.declared ? s.declared.groups : [hand.length], result: s.wrongShow ? 'Wrong Show' : '' },
      winningAmount: s.winningAmount || 0, splitAmount: s.splitAmount || 0, isSplit: s.splitAmount ? 'yes' : 'no',
      isReJoin: s.rejoined ? 'yes' : 'no' };
  }

  function sendResults(t) {
    const results = t.seats.map(s => resultOf(t, s));
    t.history[t.round - 1] = results.map(r => Object.assign({ jocker: card(t.wild) }, r));
    emit(t, 'tableResults', results);
  }

  // Pool: an eliminated player may buy in again at one point above the highest safe total.
  function rejoin(t, s, body) {
    if (t.state !== 'result' || !s.out) return;
    s.out = false;
    s.rejoined = true;
    s.rejoinCount++;
    s.totalPoints = Number(body.rejoinPoint);
    pay(t, s, t.room.entryFee);
    sendResults(t);
  }

  // Pool split: the remaining players share the pool; stand-ins accept, and a decline calls it off.
  function split(t, s, type) {
    if (t.state !== 'result') return;
    s.splitRequestType = type;
    const standing = t.seats.filter(x => !x.out && !x.left);
    for (const x of standing) if (x.bot && type === 1) x.splitRequestType = 1;
    if (standing.every(x => x.splitRequestType === 1)) {
      const joins = t.seats.reduce((n, x) => n + 1 + x.rejoinCount, 0);
      const pool = joins * t.room.entryFee * commission(t);
      const drops = standing.map(x => Math.floor((t.room.gameOrPoint - 1 - x.totalPoints) / t.room.firstDropPoint));
      const spare = pool - pool / joins * drops.reduce((a, b) => a + b, 0);
      standing.forEach((x, i) => { x.splitAmount = Math.round((pool / joins * drops[i] + spare / standing.length) * 100) / 100; pay(t, x, -x.splitAmount); });
      t.state = 'over';
      t.count = GAME_OVER_SECONDS;
    }
    sendResults(t);
  }

  function leave(t, s) {
    if (t.state === 'waiting') {
      t.seats.splice(t.seats.indexOf(s), 1);
      if (!t.seats.some(x => !x.bot)) closeTable(t);
      return sendPlayers(t);
    }
    s.left = true;
    if (t.state === 'playing' && !s.dropped && !s.out) drop(t, s);
    if (!t.seats.some(x => !x.bot && !x.left) && t.state !== 'over') closeTable(t);
  }

  // ---- stand-in opponents ----
  function bestDiscard(hand, wild) {
    let best = null;
    for (const c of hand) {
      const rest = hand.filter(x => x !== c);
      const p = handPoints(rest, wild) * 100 - cardPoint(c, wild) - (isJoker(c, wild) ? -1000 : 0);
      if (!best || p < best.p) best = { c, p };
    }
    return best.c;
  }

  function botPick(t, s) {
    const wild = rankOf(t.wild), top = t.discards[t.discards.length - 1];
    const now = handPoints(s.cards, wild);
    const withTop = top && handPoints(s.cards.concat([top]).filter(x => x !== bestDiscard(s.cards.concat([top]), wild)), wild);
    const fromOpen = !!top && withTop < now && !(isJoker(top, wild) && t.turnCount > 0);
    pick(t, s, fromOpen);
  }

  function botDiscard(t, s) {
    const wild = rankOf(t.wild);
    const c = bestDiscard(s.cards, wild);
    const rest = s.cards.filter(x => x !== c);
    if (handPoints(rest, wild) === 0) {
      show(t, s, c);
      return declare(t, s, null);
    }
    discard(t, s, c);
  }

  // ---- game actions over HTTP (port 3013): the reply holds "ok" when the action is taken ----
  const ok = { success: 1, message: 'ok' };
  function action(handler) {
    return (body, { user }) => {
      const t = tables.get(String(body.tableId));
      const s = t && user && seatOf(t, user.userId);
      if (!s) return fail('Table or player not found');
      return handler(t, s, body) || ok;
    };
  }
  const inHand = (s, c) => c && s.cards.find(x => x.cardIndex === c.cardIndex);
  const myTurn = (t, s) => t.state === 'playing' && t.seats[t.turn] === s;

  route(GAME, '/getCard', action((t, s, body) => {
    if (!myTurn(t, s)) return fail('Not your turn');
    const fromOpen = body.typeOfCard === 'openCard';
    const top = fromOpen ? t.discards[t.discards.length - 1] : t.deck[t.deck.length - 1];
    if (!top || !body.pickCard || top.cardIndex !== body.pickCard.cardIndex) return fail('Card not available');
    const error = pick(t, s, fromOpen);
    return error && fail(error);
  }));

  route(GAME, '/dropCard', action((t, s, body) => {
    if (!myTurn(t, s) || !t.picked) return fail('Not your turn');
    const c = inHand(s, body.dropCard);
    if (!c) return fail('Card not in hand');
    s.missed = 0;
    discard(t, s, c);
  }));

  route(GAME, '/dropRound', action((t, s) => {
    if (!myTurn(t, s)) return fail('Not your turn');
    drop(t, s);
  }));

  route(GAME, '/showCards', action((t, s, body) => {
    if (!myTurn(t, s) || !t.picked) return fail('Not your turn');
    const c = inHand(s, body.showCard);
    if (!c) return fail('Card not in hand');
    show(t, s, c);
  }));

  route(GAME, '/sendShowCards', action((t, s, body) => {
    if (t.state === 'show' && t.seats[t.turn] === s) declare(t, s, body);
    else if (t.state === 'submit' && !s.submitted && !s.dropped) submit(t, s, body);
    else return fail('Nothing to declare');
  }));

  // ---- sockets ----
  server.on('connection', socket => {
    const query = socket.handshake.query;
    const user = ctx.findUser(query.token);
    if (!user) return socket.disconnect(true);
    socket.data.userId = String(user.userId);
    const mine = body => {
      const t = body && tables.get(String(body.tableId));
      return { t, s: t && seatOf(t, user.userId) };
    };
    const joinRoom = body => {
      const room = rooms.find(r => String(r.roomId) === String(body && body.roomId));
      if (!room) return socket.emit('joinRoomMessage', 'Room not found');
      join(socket, user, body, room);
    };

    socket.on('doLogin', () => socket.emit('onlinePlayerCount', { realOnlinePlayerCount: server.sockets.size, fakeOnlinePlayerCount: 0 }));
    socket.on('joinRoom', joinRoom);
    socket.on('joinPrivateRoom', joinRoom);
    socket.on('joinTournament', joinRoom);
    socket.on('userReconnect', body => {
      const { t, s } = mine(body);
      if (!s || s.left) return socket.emit('userReconnectMsg', 'This table is closed');
      attach(t, socket);
      socket.emit('userReconnectMsg', 'reconnect success');
      if (t.state === 'waiting') return sendPlayers(t, socket);
      if (t.wild) socket.emit('jocker', card(t.wild));
      sendPlayers(t, socket);
      if (t.state === 'playing') sendTurn(t, t.picked ? 'already_get' : false, {}, socket);
      if (t.state === 'result' || t.state === 'over') socket.emit('tableResults', t.seats.map(x => resultOf(t, x)));
    });
    socket.on('leftFromTable', body => {
      const { t, s } = mine(body);
      if (s) { t.sockets.delete(socket); leave(t, s); }
    });
    socket.on('getDiscardDetails', body => {
      const { t } = mine(body);
      if (t) socket.emit('getDiscardDetails', t.seats.map(x => ({ userId: x.userId, userName: x.userName,
        allDisCards: x.discarded.map(d => Object.assign(card(d.card), { isRemove: d.isRemove })) })));
    });
    socket.on('oldMatchResult', body => {
      const { t } = mine(body);
      socket.emit('oldMatchResult', t ? t.history.filter(Boolean) : []);
    });
    socket.on('userReJoin', body => {
      const { t, s } = mine(body);
      if (s) rejoin(t, s, body);
      socket.emit('userReJoin', s ? 'Rejoined' : 'Table not found');
    });
    socket.on('splitRequest', body => {
      const { t, s } = mine(body);
      if (s) split(t, s, Number(body.splitRequestType));
    });
    socket.on('sendMessage', body => {
      const { t } = mine(body);
      if (t) for (const other of t.sockets) if (other !== socket) other.emit('sendMessage', body);
    });
    socket.on('disconnect', () => { for (const t of tables.values()) t.sockets.delete(socket); });
  });
};
