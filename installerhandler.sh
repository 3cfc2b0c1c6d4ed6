#!/bin/bash
# Runs InstallerHandler.exe with the arguments given, after starting what it needs from stubs/:
# the licence server stand-in on 127.0.0.1:8765 (its lines go to /tmp/breachsim-licenseserver.log),
# pointed at by DATADIR/paths.txt, the cmd.exe and taskkill stand-ins on PATH, the troubleshooter
# stand-in beside the program and the native stand-in for GetConsoleWindow and ShowWindow.
#   ./installerhandler.sh --Install --LicenseKey '"KEY"' --UILevel '"2"'
set -e
root=$(cd "$(dirname "$0")" && pwd)
bin=$root/InstallerHelper/bin/Debug/net48
dataDir=/usr/share/QuadaVia/BreachSim
dotnet build "$root/BreachSim.slnx" -v q -nologo > /dev/null
cp "$root/stubs/Troubleshooter/bin/Debug/net48/bsimtroubleshooter.exe" "$bin/"
gcc -shared -fPIC -o "$bin/libuser32.so" "$root/stubs/native/user32.c"

if ! (echo > /dev/tcp/127.0.0.1/8765) 2> /dev/null; then
  nohup mono "$root/stubs/LicenseServer/bin/Debug/net48/LicenseServer.exe" 8765 >> /tmp/breachsim-licenseserver.log 2>&1 &
  until (echo > /dev/tcp/127.0.0.1/8765) 2> /dev/null; do sleep 0.2; done
fi
mkdir -p "$dataDir"
{ grep -v '^Licenses_Url=' "$dataDir/paths.txt" 2> /dev/null || true; echo "Licenses_Url=http://127.0.0.1:8765/bsim"; } > /tmp/breachsim-paths.txt
mv /tmp/breachsim-paths.txt "$dataDir/paths.txt"

PATH="$root/stubs/commands:$PATH" LD_LIBRARY_PATH="$bin" LD_PRELOAD="$bin/libuser32.so" exec mono "$bin/InstallerHandler.exe" "$@"
