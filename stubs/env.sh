# Sourced (". stubs/env.sh") before the tests or the programs run on Linux: sets up the
# stand-ins in stubs/ for what this machine lacks, in /tmp/gps-standins.
stubs=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
run=/tmp/gps-standins
mkdir -p "$run/perl/C:/Strawberry/perl/bin"

# Strawberry Perl stand-in: Mono's Process.Start finds the literal C:\Strawberry\perl\bin\perl.exe
# on PATH and then runs it with slashes, so both names link to Debian's perl.
ln -sf /usr/bin/perl "$run/perl/C:/Strawberry/perl/bin/perl.exe"
ln -sf /usr/bin/perl "$run/perl/C:\\Strawberry\\perl\\bin\\perl.exe"
export PATH="$run/perl:$PATH"

# GPS receiver stand-in: lets Mono's SerialPort open the pty of stubs/gps-device/gps-device.sh.
gcc -shared -fPIC -o "$run/ptyioctl.so" "$stubs/gps-device/ptyioctl.c" -ldl
export LD_PRELOAD="$run/ptyioctl.so"

# Coordinate service stand-in, reached through the proxy setting that Mono's WebRequest honours.
if ! (exec 3<>/dev/tcp/127.0.0.1/8089) 2>/dev/null; then
  python3 "$stubs/coordinate-service/server.py" 8089 > "$run/coordinate-service.log" 2>&1 &
  until (exec 3<>/dev/tcp/127.0.0.1/8089) 2>/dev/null; do sleep 0.2; done
fi
export http_proxy=http://127.0.0.1:8089
# NuGet restores still go straight to the package source.
export no_proxy=api.nuget.org
