#!/bin/sh
# Starts the stand-in board (board.py) as BOARD_ID, logging to /tmp/board.log, and the program.
# In the program, type /tmp/ttyBoard as the port and press Connect.
# Usage: stubs/board/run.sh [BOARD_ID]   (after dotnet build)
set -e
here=$(cd "$(dirname "$0")" && pwd)
cc -shared -fPIC -o /tmp/ptyioctl.so "$here/ptyioctl.c" -ldl
python3 "$here/board.py" "${1:-LV8702}" /tmp/ttyBoard > /tmp/board.log 2>&1 &
board=$!
LD_PRELOAD=/tmp/ptyioctl.so mono "$here/../../PelroDex/bin/Debug/net48/MotorControlTool.exe" || true
kill $board
