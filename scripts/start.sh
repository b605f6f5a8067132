#!/usr/bin/env bash
# Builds the program if needed and starts it under Mono, with the Windows stand-ins of stubs/
# and the Windows-like folders under $SYTEREN_ROOT (default ~/syteren-root). Needs a display:
# xvfb-run -a scripts/start.sh
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$top/src/syteren.csproj" -nologo -v q
. "$top/scripts/env.sh" "${SYTEREN_ROOT:-$HOME/syteren-root}"
. "$top/scripts/stubs.sh"
exec mono "$top/src/bin/Debug/net48/syteren.exe" "$@"
