#!/usr/bin/env python3
"""Stand-in for a motor-driver evaluation board: a device, not rebuilt.

Opens a pseudo-terminal in raw mode, links it at a path (default /tmp/ttyBoard),
prints each chunk it receives as hex, one line a chunk, and answers GetId (03 0B)
with the board id it was started with and a line end.
Usage: board.py BOARD_ID [PATH]
"""
import os
import pty
import sys
import tty

board_id = sys.argv[1]
link = sys.argv[2] if len(sys.argv) > 2 else '/tmp/ttyBoard'
master, slave = pty.openpty()
tty.setraw(master)
tty.setraw(slave)
if os.path.lexists(link):
    os.remove(link)
os.symlink(os.ttyname(slave), link)
print('%s at %s' % (board_id, link), flush=True)
try:
    while True:
        data = os.read(master, 1024)
        print(data.hex(' '), flush=True)
        if b'\x03\x0b' in data:
            os.write(master, board_id.encode() + b'\r\n')
finally:
    os.remove(link)
