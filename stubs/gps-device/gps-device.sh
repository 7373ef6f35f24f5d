#!/bin/bash
# Stand-in for the GPS receiver, a serial device, not part of the project. A socat pty pair
# gives the service its port (PORT, default /tmp/gps; set it as COMPORT) and an input end
# (PORT-in). Each NMEA line read from the files given, or from standard input, is sent to the
# port CRLF-terminated; nothing else is sent. Mono's SerialPort needs stubs/env.sh's
# LD_PRELOAD library to open a pty.
# Usage: gps-device.sh [PORT] [FILE...]
port=${1:-/tmp/gps}
shift
rm -f "$port" "$port-in"
socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$port-in" &
trap 'kill $! 2>/dev/null' EXIT
while [ ! -e "$port-in" ]; do sleep 0.1; done
sed -u 's/\r*$/\r/' "$@" > "$port-in"
