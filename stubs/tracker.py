#!/usr/bin/env python3
"""Stand-in for the motion tracker (a device), reached as a serial port: one end of a socat pair.

Usage: tracker.py PORT SAMPLES [MASK]
SAMPLES is a text file, one sample a line: heading pitch roll heave (degrees, degrees, degrees,
metres); lines starting with # are skipped. The samples are sent in turn, about ten a second, one
telegram of each enabled type (MASK bits: 1 HCHDM, 2 HCHDG, 4 TSS2, 8 PHTRO, 16 PRDID, 32 EM1000;
default 63). Command frames FA FF MID LEN DATA CS are answered with MID+1 and no data:
GoToConfig (0x30) stops the telegrams, SetStringReportType (0x8E) takes the enabled set from its
second data byte, GoToMeasurement (0x10) starts them again. A frame with a bad checksum is ignored.
"""
import os
import select
import struct
import sys
import time


def telegrams(heading, pitch, roll, heave, mask):
    def tss(value):
        return ('-' if value < 0 else ' ') + '%04d' % round(abs(value) * 100)
    text = []
    if mask & 1:
        text.append('$HCHDM,%.2f,M' % heading)
    if mask & 2:
        text.append('$HCHDG,%.2f,,,,' % heading)
    if mask & 4:
        text.append(':%05d %sF%s %sF' % (round(heading * 100), tss(heave), tss(roll), tss(pitch)))
    if mask & 8:
        text.append('$PHTRO,%.2f,%s,%.2f,%s' % (abs(pitch), 'P' if pitch < 0 else 'M', abs(roll), 'B' if roll < 0 else 'T'))
    if mask & 16:
        text.append('$PRDID,%.2f,%.2f,%.2f' % (pitch, roll, heading))
    data = b''.join(t.encode('ascii') + b'\r\n' for t in text)
    if mask & 32:
        data += b'\x00\x90' + struct.pack('<hhhH', *(round(v * 100) for v in (roll, pitch, heave, heading)))
    return data


def frame(mid, payload=b''):
    body = bytes([0xFF, mid, len(payload)]) + payload
    return b'\xFA' + body + bytes([-sum(body) & 0xFF])


def main():
    port, samples_file = sys.argv[1], sys.argv[2]
    mask = int(sys.argv[3]) if len(sys.argv) > 3 else 63
    with open(samples_file) as f:
        samples = [[float(v) for v in line.split()] for line in f if line.strip() and not line.startswith('#')]
    fd = os.open(port, os.O_RDWR | os.O_NOCTTY)
    measuring, received, sample, due = True, b'', 0, time.monotonic()
    while True:
        if select.select([fd], [], [], max(0.0, due - time.monotonic()))[0]:
            received += os.read(fd, 1024)
        while len(received) >= 5:
            start = received.find(b'\xFA\xFF')
            if start < 0:
                received = received[-1:]
                break
            received = received[start:]
            length = 5 + received[3]
            if len(received) < length:
                break
            command, received = received[:length], received[length:]
            if sum(command[1:]) & 0xFF:
                continue
            mid = command[2]
            if mid == 0x30:
                measuring = False
            elif mid == 0x8E and len(command) == 7:
                mask = command[5]
            elif mid == 0x10:
                measuring = True
            os.write(fd, frame(mid + 1))
            print('command 0x%02X, telegram mask %d, %s' % (mid, mask, 'measuring' if measuring else 'config'), flush=True)
        if time.monotonic() >= due:
            due = time.monotonic() + 0.1
            if measuring:
                os.write(fd, telegrams(*samples[sample], mask))
                sample = (sample + 1) % len(samples)


if __name__ == '__main__':
    main()
