#!/bin/bash
# Builds the program, starts the sensor module stand-in on a pseudo-terminal linked as COM1 in the
# program's folder, and runs the program there under Mono (under Xvfb when there is no display).
# Arguments go to the module stand-in, for example: ./start.sh --firmware 4.0.0
set -euo pipefail
cd "$(dirname "$0")"
export LC_ALL=C
dotnet build Profiler.sln -nologo -v q
root=$PWD
cd RalnotecProfiler/bin/Debug/net48
# A second start while the first runs leaves the first one's module in place.
if [ ! -e COM1 ]; then
    socat PTY,link=COM1,raw,echo=0 EXEC:"mono $root/stubs/ModuleSimulator/bin/Debug/net48/ModuleSimulator.exe $*" &
    trap 'kill $! 2>/dev/null' EXIT
    for i in $(seq 50); do [ -e COM1 ] && break; sleep 0.1; done
fi
run=(env LD_PRELOAD="$root/stubs/native/bin/libptyserial.so" mono RalnotecProfiler.exe)
if [ -z "${DISPLAY:-}" ]; then xvfb-run -a -s "-screen 0 800x600x24" "${run[@]}"; else "${run[@]}"; fi
