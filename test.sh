#!/bin/bash
# Builds the solution and runs the tests under Mono and Xvfb, with the library that lets Mono
# open the module stand-in's pseudo-terminal as a serial port.
set -euo pipefail
cd "$(dirname "$0")"
export LC_ALL=C
dotnet build Profiler.sln
LD_PRELOAD="$PWD/stubs/native/bin/libptyserial.so" timeout 1200 xvfb-run -a dotnet test Profiler.sln --no-build
