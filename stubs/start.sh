#!/usr/bin/env bash
# Starts RadianTool with the stand-ins from stubs/: a socat pair as the tracker's cable with the
# tracker stand-in (tracker.py) on its far end, a second socat pair as the output cable whose far end
# is copied to a file, and the modem-line library (modemlines.so) preloaded into Mono.
# Usage: bash stubs/start.sh [SAMPLES [MASK]]   (no desktop: xvfb-run -a bash stubs/start.sh)
set -eu
cd "$(dirname "$0")/.."
dir=/tmp/radiantool
mkdir -p "$dir"
gcc -shared -fPIC -o stubs/modemlines.so stubs/modemlines.c -ldl
dotnet build RadianTool/RadianTool.csproj -nologo -v q
trap 'kill $(jobs -p) 2>/dev/null' EXIT
socat pty,raw,echo=0,link="$dir/ttyMTi" pty,raw,echo=0,link="$dir/ttyMTi-device" &
socat pty,raw,echo=0,link="$dir/ttyOUT" pty,raw,echo=0,link="$dir/ttyOUT-far" &
while [ ! -e "$dir/ttyMTi-device" ] || [ ! -e "$dir/ttyOUT-far" ]; do sleep 0.1; done
python3 stubs/tracker.py "$dir/ttyMTi-device" "${1:-stubs/samples.txt}" "${2:-63}" > "$dir/tracker.log" &
cat "$dir/ttyOUT-far" > "$dir/forwarded.txt" &
echo "Tracker port: $dir/ttyMTi    Output port: $dir/ttyOUT"
echo "Forwarded telegrams: $dir/forwarded.txt    Tracker stand-in log: $dir/tracker.log"
LD_PRELOAD="$PWD/stubs/modemlines.so" mono RadianTool/bin/Debug/net48/RadianTool.exe
