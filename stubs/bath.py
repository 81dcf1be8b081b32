#!/usr/bin/env python3
# Stand-in for the calibration bath: the Eurotherm 2000 controller (slave 1) and, with
# --monitor, the monitor controller (slave 2) that MilliKModbus/CalibrationBath.cs and
# Eurotherm2000Controller.cs talk to over a serial line in Modbus RTU (9600 8N1).
# It sits on the master side of a pseudo-terminal and links the slave device to a path
# the program opens as the bath's serial port.
#
# Start:  python3 stubs/bath.py [PATH] [--monitor] [--offset C] [--percent P]
#   PATH defaults to $MILLIK_BATH_PORT, else /tmp/milliK-bath (a symlink to /dev/pts/N).
#   The program side needs LD_PRELOAD=stubs/libptyfix.so (built from ptyfix.c) so that
#   Mono's SerialPort.Open accepts the pseudo-terminal.
# Runs until killed; SIGTERM or Ctrl-C removes the symlink.

import argparse
import os
import pty
import select
import signal
import struct
import sys
import time
import tty

IDENT = 0x2408          # register 122: any non-zero value means a controller is there
UNITS_C = 0             # register 0x0204: 0 = C, 1 = F, 2 = K


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return crc


def frame(body):
    crc = crc16(body)
    return body + bytes([crc & 0xFF, crc >> 8])


def float_words(value):
    # IEEE float, high word first, each word high byte first
    return struct.unpack('>HH', struct.pack('>f', value))


def log(text):
    print('%s %s' % (time.strftime('%H:%M:%S'), text), flush=True)


class Bath:
    def __init__(self, percent, offset):
        self.setpoint = 20.0
        self.pv = 20.0
        self.rate = percent / 100.0
        self.offset = offset
        self.time = time.monotonic()

    def update(self):
        # First order: each second the process value closes `percent` of the gap.
        now = time.monotonic()
        self.pv = self.setpoint + (self.pv - self.setpoint) * (1.0 - self.rate) ** (now - self.time)
        self.time = now

    def reading(self, slave):
        return self.pv + (self.offset if slave == 2 else 0.0)

    def registers(self, slave):
        pv = self.reading(slave)
        regs = {122: IDENT, 0x0204: UNITS_C}
        regs[0x8002], regs[0x8003] = float_words(pv)
        regs[0x8004], regs[0x8005] = float_words(self.setpoint)
        return regs


def request_length(buf):
    # Length of the request at the front of buf, or None if it cannot be known yet.
    if len(buf) < 2:
        return None
    fc = buf[1]
    if fc == 0x03:
        return 8
    if fc == 0x07:
        return 4
    if fc == 0x10:
        return 9 + buf[6] if len(buf) >= 7 else None
    return -1


def answer(bath, slaves, req):
    slave, fc = req[0], req[1]
    if slave not in slaves:
        log('slave %d fc %02X: no such slave, no reply' % (slave, fc))
        return None
    bath.update()
    if fc == 0x03:
        start, count = struct.unpack('>HH', req[2:6])
        regs = bath.registers(slave)
        log('slave %d read %d register(s) at 0x%04X (pv %.3f, sp %.3f)'
            % (slave, count, start, bath.reading(slave), bath.setpoint))
        if not all(a in regs for a in range(start, start + count)):
            return frame(bytes([slave, 0x83, 0x02]))
        data = b''.join(struct.pack('>H', regs[a]) for a in range(start, start + count))
        return frame(bytes([slave, 0x03, len(data)]) + data)
    if fc == 0x07:
        log('slave %d read exception status' % slave)
        return frame(bytes([slave, 0x07, 0x00]))
    # 0x10, write multiple registers
    start, count = struct.unpack('>HH', req[2:6])
    log('slave %d write %d register(s) at 0x%04X' % (slave, count, start))
    if start != 0x8020 or count != 2:
        return frame(bytes([slave, 0x90, 0x02]))
    value = struct.unpack('>f', req[7:11])[0]
    log('SETPOINT %.3f (was %.3f, pv %.3f)' % (value, bath.setpoint, bath.pv))
    bath.setpoint = value
    return frame(req[:6])


def main():
    parser = argparse.ArgumentParser(description='Simulated calibration bath (Modbus RTU on a pty)')
    parser.add_argument('path', nargs='?',
                        default=os.environ.get('MILLIK_BATH_PORT', '/tmp/milliK-bath'))
    parser.add_argument('--monitor', action='store_true', help='also answer as slave 2')
    parser.add_argument('--offset', type=float, default=0.02, help='monitor reading offset, C')
    parser.add_argument('--percent', type=float, default=5.0,
                        help='percent of the setpoint gap closed per second')
    args = parser.parse_args()

    master, slave = pty.openpty()
    tty.setraw(slave)       # the slave fd stays open, so the master never sees a hang-up
    if os.path.islink(args.path):
        os.remove(args.path)
    os.symlink(os.ttyname(slave), args.path)
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))

    bath = Bath(args.percent, args.offset)
    slaves = (1, 2) if args.monitor else (1,)
    log('bath on %s -> %s, slaves %s' % (args.path, os.ttyname(slave), slaves))

    buf = b''
    try:
        while True:
            ready = select.select([master], [], [], 0.05)[0]
            if not ready:
                buf = b''       # a silence ends any partial frame
                continue
            buf += os.read(master, 256)
            while True:
                length = request_length(buf)
                if length is None or len(buf) < length:
                    break
                if length < 0:
                    log('unknown function %02X, %d byte(s) dropped' % (buf[1], len(buf)))
                    buf = b''
                    break
                req, buf = buf[:length], buf[length:]
                if crc16(req[:-2]) != req[-2] | (req[-1] << 8):
                    log('bad CRC, frame %s ignored' % req.hex())
                    continue
                if req[0] == 0:
                    continue        # broadcast: no reply
                reply = answer(bath, slaves, req)
                if reply:
                    os.write(master, reply)
    finally:
        os.remove(args.path)


if __name__ == '__main__':
    main()
