// Server stand-in, hub area: log in, password, user details, rooms, settings, server time, app download, bundle;
// on the casino socket (port 3001) the socket log-in and the admin's push updates. POST /admin/update plays the
// admin panel: it changes a user, a room or the settings and pushes the event to the clients.
const crypto = require('crypto');

module.exports = function (ctx) {
  const { data, route, io, PORTS } = ctx;
  const API = PORTS.api;
  const now = () => new Date().toISOString();
  const publicUser = u => {
    const { password, token, ...rest } = u;
    return rest;
  };
  const fail = message => ({ success: 0, message, data: null });

  route(API, '/auth/login', body => {
    const user = data.users.find(u => u.userName === body.userName);
    if (!user || user.password !== body.password) return fail('Invalid username or password');
    user.token = crypto.randomBytes(16).toString('hex');
    return { success: 1, message: 'Login successfully', token: user.token, data: publicUser(user) };
  });

  route(API, '/auth/changePassword', (body, { user }) => {
    if (!user) return fail('Unauthorized');
    if (body.oldPassword !== user.password) return fail('Old password is incorrect');
    if (!body.newPassword || body.newPassword !== body.confirmPassword) return fail('Password does not match');
    user.password = body.newPassword;
    user.isPasswordChanged = 2;
    return { success: 1, message: 'Password changed successfully', data: null };
  });

  route(API, '/auth/logout', (body, { user }) => {
    if (user) user.token = null;
    return { success: 1, message: 'Logout successfully', data: null };
  });

  route(API, '/auth/getUserDetails', (body, { user }) =>
    user ? { success: 1, message: 'User details', data: publicUser(user) } : fail('Unauthorized'));

  // Only the rooms the admin keeps active are listed.
  route(API, '/game/getRoomsDetails', () => {
    // The client lists the 49 draws after startTime: start 24 slots back (not before midnight) so the coming draws show.
    const slotMs = data.slotMinutes * 60000, midnight = new Date();
    midnight.setHours(0, 0, 0, 0);
    const slotStart = new Date(Math.max(midnight.getTime(), midnight.getTime() + Math.floor((Date.now() - midnight) / slotMs) * slotMs - 24 * slotMs));
    const rooms = data.rooms.filter(r => r.status === 'active');
    if (rooms.length === 0) return fail('No record found');
    return { success: 1, message: 'Rooms details', data: rooms, startTime: slotStart.toISOString(), slot: data.slotMinutes };
  });

  route(API, '/game/getSetting', () => ({ success: 1, message: 'Settings', dateTime: now(), data: data.settings }));

  route(API, '/game/getServerDateTime', () => ({ success: 1, message: 'Server time', dateTime: now(), data: { dateTime: now() } }));

  // The app-update download and the scene bundle: plain bytes.
  route(API, '/download/build.exe', () => ({ binary: Buffer.from('stand-in build\n') }));
  route(API, '/roulette/gamescenes', () => ({ binary: Buffer.from('stand-in bundle\n') }));

  // Socket log-in: the socket then belongs to the user (socket.data.user, room 'user:<userId>').
  io.casino.on('connection', socket => {
    const logIn = reply => body => {
      const user = ctx.findUser(body && body.token);
      if (!user) return socket.emit(reply, fail('Invalid token'));
      socket.data.user = user;
      socket.join('user:' + user.userId);
      socket.emit(reply, { success: 1, message: 'Login successfully', data: publicUser(user) });
    };
    socket.on('login', logIn('loginRes'));
    socket.on('loginAgain', logIn('loginAgainRes'));
  });

  // Admin panel: body { event, userName | roulleteRoomId, set: {fields}, channel }. event is one of rooms, settings,
  // user, distributorblockbet, subdistributorblockbet, agentblockbet. channel 'updateEvent' (default) sends
  // [{event}], 'update-event' sends {event}; user events go to that user's sockets only.
  route(API, '/admin/update', body => {
    const set = body.set || {};
    let target = null;
    if (body.event === 'rooms') target = data.rooms.find(r => r.roulleteRoomId === body.roulleteRoomId);
    else if (body.event === 'settings') target = data.settings;
    else target = data.users.find(u => u.userName === body.userName);
    if (!target) return fail('No record found');
    Object.assign(target, set);
    const to = target.userId ? io.casino.to('user:' + target.userId) : io.casino;
    if (body.channel === 'update-event') to.emit('update-event', { event: body.event });
    else to.emit('updateEvent', [{ event: body.event }]);
    return { success: 1, message: 'Updated successfully', data: null };
  });
};
