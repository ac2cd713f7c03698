#!/usr/bin/env python3
"""Stand-in for the X-Plane simulator (a host program), for running the connector app without X-Plane.

Usage: python3 stubs/xplane/xplane.py [--root FOLDER] [--port 49000] [--log FILE] [--icao A320]
                                      [--set DATAREF=VALUE ...]

It owns an X-Plane folder (FOLDER, default '~/X-Plane 12') with Resources/plugins, and lists it in
x-plane_install_12.txt in the local application data folder (Mono's: $XDG_DATA_HOME or ~/.local/share),
where the app's plugin installer looks. It runs as a copy of the Python interpreter named FOLDER/X-Plane,
so that Mono's Process.GetProcessesByName("X-Plane") sees it (Mono names a process after its executable).

UDP on 127.0.0.1:PORT: RREF subscriptions are answered to the sender at their rate from a dataref table
(unknown datarefs read 0; frequency 0 stops one), DREF writes are applied to the table, and every RREF,
CMND and DREF received is logged to stdout and to FILE (default FOLDER/Log.txt), one line each:
    RREF <dataref> <frequency> <index>
    CMND <command>
    DREF <dataref> <value>
Commands typed on stdin: 'set <dataref> <value>', 'get <dataref>', 'icao <code>' (the aircraft's
sim/aircraft/view/acf_ICAO[0..7] bytes), 'reload' (stop and start the plugins again, as X-Plane's
reload plugins does), 'quit'.

Plugins: if Resources/plugins/XPPython3/xppython3.py is there (the XPPython3 stand-in, put there by
the app's installer), it is loaded as X-Plane loads a plugin: started and enabled, then sent the
aircraft-loaded message; at exit (quit, end of stdin, SIGTERM, SIGINT) it is disabled and stopped.
"""
import argparse
import importlib.util
import os
import shutil
import signal
import socket
import struct
import subprocess
import sys
import threading
import time

sys.dont_write_bytecode = True

MSG_PLANE_LOADED = 102
ICAO_DATAREF = 'sim/aircraft/view/acf_ICAO'

lock = threading.Lock()
table = {}           # dataref -> float
subscriptions = {}   # (address, index) -> [dataref, frequency, next due time]
log_file = None
plugin = None


def log(line):
    print(line, flush=True)
    if log_file:
        log_file.write(line + '\n')
        log_file.flush()


def as_x_plane(root):
    """Re-runs this script under a copy of the interpreter named X-Plane, unless it already is one. The copy
    runs as a child that this process waits for: a Mono process names its own children by their full path,
    so a test that starts the stand-in and hosts the app would not see it as X-Plane."""
    if os.path.basename(sys.executable) == 'X-Plane':
        return
    source = os.path.realpath(sys.executable)
    exe = os.path.join(root, 'X-Plane')
    if not os.path.exists(exe) or os.path.getsize(exe) != os.path.getsize(source):
        shutil.copy2(source, exe)
    # The copy does not sit beside its standard library, so it is told where that is.
    os.environ['PYTHONHOME'] = sys.base_prefix + ':' + sys.base_exec_prefix
    child = subprocess.Popen([exe, os.path.abspath(__file__)] + sys.argv[1:])
    signal.signal(signal.SIGINT, signal.SIG_IGN)  # Ctrl-C reaches the child itself
    signal.signal(signal.SIGTERM, lambda signum, frame: child.send_signal(signum))
    sys.exit(child.wait())


def register(root):
    """Lists the folder in x-plane_install_12.txt, as the X-Plane installer does."""
    data_home = os.environ.get('XDG_DATA_HOME') or os.path.join(os.path.expanduser('~'), '.local', 'share')
    os.makedirs(data_home, exist_ok=True)
    listing = os.path.join(data_home, 'x-plane_install_12.txt')
    lines = open(listing, encoding='utf-8').read().splitlines() if os.path.exists(listing) else []
    if root not in (l.strip() for l in lines):
        with open(listing, 'a', encoding='utf-8') as f:
            f.write(root + '\n')


def set_icao(code):
    code = code.encode('ascii')[:8]
    with lock:
        for i in range(8):
            table['%s[%d]' % (ICAO_DATAREF, i)] = float(code[i]) if i < len(code) else 0.0


def path_of(raw):
    return raw.split(b'\0', 1)[0].decode('ascii', 'replace')


def receive(sock):
    while True:
        data, sender = sock.recvfrom(2048)
        kind = data[:4]
        if kind == b'RREF' and len(data) >= 13:
            frequency, index = struct.unpack_from('<ii', data, 5)
            dataref = path_of(data[13:])
            with lock:
                if frequency > 0:
                    subscriptions[(sender, index)] = [dataref, frequency, time.monotonic()]
                else:
                    subscriptions.pop((sender, index), None)
            log('RREF %s %d %d' % (dataref, frequency, index))
        elif kind == b'DREF' and len(data) >= 9:
            value = struct.unpack_from('<f', data, 5)[0]
            dataref = path_of(data[9:])
            with lock:
                table[dataref] = value
            log('DREF %s %g' % (dataref, value))
        elif kind == b'CMND':
            log('CMND %s' % path_of(data[5:]))


def answer(sock):
    """Sends each subscription's value to its sender at the subscription's rate."""
    while True:
        now = time.monotonic()
        packets = {}
        with lock:
            for (sender, index), sub in subscriptions.items():
                if sub[2] <= now:
                    packets.setdefault(sender, []).append(struct.pack('<if', index, table.get(sub[0], 0.0)))
                    sub[2] = max(sub[2] + 1.0 / sub[1], now)
        for sender, pairs in packets.items():
            for start in range(0, len(pairs), 180):
                try:
                    sock.sendto(b'RREF\0' + b''.join(pairs[start:start + 180]), sender)
                except OSError:
                    pass  # the client is gone; its subscriptions stay until it stops them
        time.sleep(0.01)


def start_plugins(root):
    """Loads the XPPython3 stand-in from Resources/plugins, starts and enables it, and loads the aircraft."""
    global plugin
    path = os.path.join(root, 'Resources', 'plugins', 'XPPython3', 'xppython3.py')
    if not os.path.exists(path):
        log('PLUGINS none (no %s)' % path)
        return
    spec = importlib.util.spec_from_file_location('xppython3', path)
    plugin = importlib.util.module_from_spec(spec)
    spec.loader.exec_module(plugin)
    plugin.log = log
    plugin.XPluginStart()
    plugin.XPluginEnable()
    plugin.XPluginReceiveMessage(0, MSG_PLANE_LOADED, 0)


def stop_plugins():
    global plugin
    if plugin:
        plugin.XPluginDisable()
        plugin.XPluginStop()
        plugin = None


def stop(signum, frame):
    raise SystemExit(0)


def main():
    global log_file
    parser = argparse.ArgumentParser(description='X-Plane stand-in')
    parser.add_argument('--root', default=os.path.join(os.path.expanduser('~'), 'X-Plane 12'))
    parser.add_argument('--port', type=int, default=49000)
    parser.add_argument('--log')
    parser.add_argument('--icao', default='A320')
    parser.add_argument('--set', action='append', default=[], metavar='DATAREF=VALUE')
    args = parser.parse_args()
    root = os.path.abspath(args.root)
    os.makedirs(os.path.join(root, 'Resources', 'plugins'), exist_ok=True)
    as_x_plane(root)
    register(root)
    log_file = open(args.log or os.path.join(root, 'Log.txt'), 'w', encoding='utf-8')

    set_icao(args.icao)
    for item in args.set:
        dataref, value = item.rsplit('=', 1)
        table[dataref] = float(value)
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    # The app asks for its 200-odd subscriptions in one burst; the default buffer drops the tail of it.
    sock.setsockopt(socket.SOL_SOCKET, socket.SO_RCVBUF, 1 << 22)
    sock.bind(('127.0.0.1', args.port))
    threading.Thread(target=receive, args=(sock,), daemon=True).start()
    threading.Thread(target=answer, args=(sock,), daemon=True).start()
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)  # also when started in the background, where SIGINT comes ignored
    log('X-Plane stand-in in %s, pid %d, listening on 127.0.0.1:%d' % (root, os.getpid(), args.port))

    try:
        start_plugins(root)
        for line in sys.stdin:
            words = line.split()
            if words[:1] == ['set'] and len(words) == 3:
                with lock:
                    table[words[1]] = float(words[2])
            elif words[:1] == ['get'] and len(words) == 2:
                with lock:
                    log('VALUE %s %g' % (words[1], table.get(words[1], 0.0)))
            elif words[:1] == ['icao'] and len(words) == 2:
                set_icao(words[1])
            elif words == ['reload']:
                stop_plugins()
                start_plugins(root)
            elif words == ['quit']:
                break
            elif words:
                log('usage: set <dataref> <value> | get <dataref> | icao <code> | reload | quit')
    except SystemExit:
        pass
    finally:
        stop_plugins()
        log('X-Plane stand-in stopped')


if __name__ == '__main__':
    main()
