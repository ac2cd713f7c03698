#!/usr/bin/env python3
"""Stand-in for one USB cockpit panel board (a device), for running the connector app without hardware.

Usage: python3 stubs/panel.py KIND [COMn] [--dir FOLDER] [--fw VERSION]

It makes a pseudo-terminal and links FOLDER/COMn to it (FOLDER is the app's working folder, default the
current one; COMn defaults to the first free name from COM3), and registers the board beside the link in
COMn.device (PNPDeviceID, BusReportedDeviceDesc, Name) for the Windows API and System.Management
stand-ins. It answers '<prefix>firmver' with its banner, prints every line it receives, and sends each
line typed on its standard input with CRLF (e.g. 'a320ovh_multi1_9 PRESSED'). The link and the
registration go when it stops (Ctrl-C or SIGTERM).
"""
import argparse
import os
import pty
import select
import signal
import sys
import tty

# kind: (message prefix, device name in the banner)
KINDS = {
    'OVH': ('a320ovh_', 'A320 OVH'),
    'RMP1': ('a320rmp_', 'A320 RMP'),
    'RMP2': ('a320rmp2_', 'A320 RMP2'),
    'RMP3': ('a320rmp3_', 'A320 RMP3'),
    'ECAM': ('a320ecam_', 'A320 ECAM'),
    'TCAS': ('a320tcas_', 'A320 TCAS'),
    'GWL': ('a320gwl_', 'A320 GWL'),
    'GWR': ('a320gwr_', 'A320 GWR'),
    'INL': ('a320inl_', 'A320 INL'),
    'INR': ('a320inr_', 'A320 INR'),
    'WXR': ('a320wxr_', 'A320 WXR'),
    'ILCP': ('a320ilcp_', 'A320 ILCP'),
    'ILCP2': ('a320ilcpr_', 'A320 ILCP2'),
    'ACP1': ('a320acp_', 'A320 ACP'),
    'ACP2': ('a320acp2_', 'A320 ACP2'),
}


def prune(folder):
    """Removes the links and registrations of boards gone without cleaning up (killed), before
    their pty number is handed out again."""
    for entry in os.listdir(folder):
        path = os.path.join(folder, entry)
        if entry.upper().startswith('COM') and os.path.islink(path) and not os.path.exists(path):
            os.remove(path)
            if os.path.exists(path + '.device'):
                os.remove(path + '.device')


def free_port(folder):
    n = 3
    while os.path.exists(os.path.join(folder, 'COM%d' % n)):  # a dangling link is a board gone
        n += 1
    return 'COM%d' % n


def registration(kind, port):
    """USB identity: the panels are USB serial devices with their own serial number and product
    string; an ACP is a CH340 that has no serial number, so its instance id names its USB slot."""
    n = int(port[3:])
    if kind.startswith('ACP'):
        return {'PNPDeviceID': 'USB\\VID_1A86&PID_7523\\5&2B5AE0F&0&%d' % n,
                'BusReportedDeviceDesc': 'USB Serial',
                'Name': 'USB-SERIAL CH340 (%s)' % port}
    return {'PNPDeviceID': 'USB\\VID_2E8A&PID_000A\\SG%s%04d' % (kind, n),
            'BusReportedDeviceDesc': 'Sim Gauges %s' % KINDS[kind][1],
            'Name': 'USB Serial Device (%s)' % port}


def main():
    ap = argparse.ArgumentParser(description='Stand-in for one USB panel board.')
    ap.add_argument('kind', type=str.upper, choices=sorted(KINDS))
    ap.add_argument('port', nargs='?', help='COM name (default: the first free one from COM3)')
    ap.add_argument('--dir', default='.', help="the app's working folder (default: current)")
    ap.add_argument('--fw', default='1.0', help='firmware version in the banner')
    args = ap.parse_args()
    prefix, name = KINDS[args.kind]
    prune(args.dir)
    port = (args.port or free_port(args.dir)).upper()
    link = os.path.join(args.dir, port)
    master, slave = pty.openpty()
    tty.setraw(slave)  # no echo or line editing until the app sets its own mode
    for path in (link, link + '.device'):
        if os.path.lexists(path):
            os.remove(path)
    os.symlink(os.ttyname(slave), link)
    with open(link + '.device', 'w') as f:
        f.writelines('%s=%s\n' % kv for kv in registration(args.kind, port).items())

    def cleanup(*_):
        for path in (link, link + '.device'):
            if os.path.lexists(path):
                os.remove(path)
        sys.exit(0)

    signal.signal(signal.SIGTERM, cleanup)
    signal.signal(signal.SIGINT, cleanup)
    banner = 'Sim Gauges %s is ready to work. Firmware version %s.' % (name, args.fw)
    print('%s on %s (%s)' % (args.kind, port, os.ttyname(slave)), file=sys.stderr, flush=True)
    received = typed = b''
    inputs = [master, sys.stdin.fileno()]
    while True:
        for fd in select.select(inputs, [], [])[0]:
            if fd == master:
                received += os.read(master, 4096)
                *lines, received = received.split(b'\n')
                for raw in lines:
                    line = raw.decode('ascii', 'replace').strip()
                    print(line, flush=True)
                    if line == prefix + 'firmver':
                        os.write(master, banner.encode('ascii') + b'\r\n')
            else:
                chunk = os.read(fd, 4096)  # unbuffered: a buffered readline would hide the lines behind the first
                if not chunk:
                    inputs.remove(fd)  # no more typing; keeps running until stopped
                *lines, typed = (typed + chunk).split(b'\n')
                for raw in lines:
                    if raw.strip():
                        os.write(master, raw.strip() + b'\r\n')


if __name__ == '__main__':
    main()
