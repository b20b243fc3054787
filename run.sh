#!/usr/bin/env bash
# Starts the program: builds it if needed, then runs Modulus.exe under mono (on a virtual screen when there is no display).
set -e
cd "$(dirname "$0")"
exe=Modulus/bin/Debug/net48/Modulus.exe
if [ ! -f "$exe" ] || [ -n "$(find Modulus96.Instrument Modulus UIControls stubs -newer "$exe" -type f \( -name '*.cs' -o -name '*.csproj' \) 2>/dev/null | head -1)" ]; then
  dotnet build Modulus/Modulus.csproj -nologo -v q
fi
bash stubs/Excel/install.sh || echo "Excel stand-in not registered: export to Excel is off" >&2
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s "-screen 0 1024x768x24" mono "$exe" "$@"
fi
exec mono "$exe" "$@"
