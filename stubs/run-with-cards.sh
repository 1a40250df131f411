#!/usr/bin/env bash
# Starts EasyCard with the card stand-in on a virtual serial line: builds the pty shim, the program and
# CardSimulator, makes a socat pseudo-terminal pair, runs CardSimulator on one end and ObviVik.exe (shim
# preloaded) on the other, and prints the port name to type in the main window.
#   stubs/run-with-cards.sh [EVBEREX|MODBUS] [--poll]      (--poll: another master polls the cards, for Listening)
set -euo pipefail
stubs=$(cd "$(dirname "$0")" && pwd)
protocol=${1:-EVBEREX}
shift || true

gcc -shared -fPIC -O2 -o "$stubs/ptyshim.so" "$stubs/ptyshim.c" -ldl
dotnet build "$stubs/CardSimulator/CardSimulator.csproj" -nologo -v q
line=$(mktemp -d)
socat pty,raw,echo=0,link="$line/app" pty,raw,echo=0,link="$line/cards" &
socat_pid=$!
trap 'kill $socat_pid ${simulator_pid:-} 2>/dev/null || true; rm -rf "$line"' EXIT
while [ ! -e "$line/app" ] || [ ! -e "$line/cards" ]; do sleep 0.1; done
mono "$stubs/CardSimulator/bin/Debug/net48/CardSimulator.exe" --line "$line/cards" --protocol "$protocol" --motor 1 --digital 2 "$@" &
simulator_pid=$!
echo "Port name to type in EasyCard: $line/app  (protocol $protocol; motor controller at 1, digital I/O card at 2)"
LD_PRELOAD="$stubs/ptyshim.so" mono "$stubs/../src/bin/Debug/net48/ObviVik.exe"
