#!/usr/bin/env bash
# Starts the program: builds it if needed, then runs Modulus.exe under mono (on a virtual screen when there is no display).
set -e
cd "$(dirname "$0")"
exe=002_Modulus/bin/Debug/net48/Modulus.exe
if [ ! -f "$exe" ] || [ -n "$(find 001_Modulus96Instrument 002_Modulus 006_UIControls stubs -newer "$exe" -type f \( -name '*.cs' -o -name '*.csproj' \) 2>/dev/null | head -1)" ]; then
  dotnet build 002_Modulus/Modulus.csproj -nologo -v q
fi
bash stubs/Excel/install.sh || echo "Excel stand-in not registered: export to Excel is off" >&2
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s "-screen 0 1024x768x24" mono "$exe" "$@"
fi
exec mono "$exe" "$@"
