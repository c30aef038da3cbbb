#!/bin/sh
# ./run.sh       builds omniano and starts it full screen on a 480x800 X display
# ./run.sh test  builds omniano and its tests and runs the tests on such a display
# With no DISPLAY given, an Xvfb of 480x800 is started on :99. matchbox-window-manager shows every
# window full screen, as the phone's shell does.
set -e
cd "$(dirname "$0")"
pids=""
trap 'kill $pids 2>/dev/null || true' EXIT
if [ -z "$DISPLAY" ]; then
    export DISPLAY=:99
    Xvfb :99 -screen 0 480x800x24 -nolisten tcp >/dev/null 2>&1 &
    pids="$!"
    sleep 1
fi
matchbox-window-manager -use_titlebar no >/dev/null 2>&1 &
pids="$pids $!"
if [ "$1" = test ]; then
    dotnet test omniano.slnx
else
    dotnet build omniano.slnx
    cd src/omniano/bin/Debug/net48
    MONO_IOMAP=all mono omniano.exe
fi
