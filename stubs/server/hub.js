// Server stand-in, hub area: log in, password, user details, rooms, settings, server time, app download, bundle.
const crypto = require('crypto');

module.exports = function (ctx) {
  const { data, route, PORTS } = ctx;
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

  route(API, '/game/getRoomsDetails', () => {
    const slotStart = new Date();
    slotStart.setUTCHours(0, 0, 0, 0);
    return { success: 1, message: 'Rooms details', data: data.rooms, startTime: slotStart.toISOString(), slot: data.slotMinutes };
  });

  route(API, '/game/getSetting', () => ({ success: 1, message: 'Settings', dateTime: now(), data: data.settings }));

  route(API, '/game/getServerDateTime', () => ({ success: 1, message: 'Server time', dateTime: now(), data: { dateTime: now() } }));

  // The app-update download and the scene bundle: plain bytes.
  route(API, '/download/build.exe', () => ({ binary: Buffer.from('stand-in build\n') }));
  route(API, '/roulette/gamescenes', () => ({ binary: Buffer.from('stand-in bundle\n') }));
};
