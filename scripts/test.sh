#!/usr/bin/env bash
# Builds the program and runs its tests under Mono and Xvfb, with the start's environment but
# HOME, the registry and the Windows-like folders in a fresh temporary folder.
set -e
top=$(cd "$(dirname "$0")/.." && pwd)
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v xvfb-run >/dev/null || need="$need xvfb xauth"
if [ -n "$need" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need
fi
dotnet build "$top/tests/syteren.Tests.csproj" -nologo -v q
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
# The .NET runtime of dotnet test would put its debugger pipes (FIFOs, which block a reader) in
# the temp folder that the cleaner reads.
export HOME="$tmp/home" MONO_REGISTRY_PATH="$tmp/registry" DOTNET_CLI_HOME="$tmp/dotnet" DOTNET_EnableDiagnostics=0
# The update check at start goes to a closed port of this machine, never outside.
export http_proxy=http://127.0.0.1:9
mkdir -p "$HOME" "$MONO_REGISTRY_PATH"
. "$top/scripts/env.sh" "$tmp/root"
. "$top/scripts/stubs.sh"
sed "s|%ROOT%|$tmp/root|g" "$top/tests/registry.reg" > "$tmp/registry.reg"
mono "$bin/regedit-tool.exe" /I /S "$tmp/registry.reg"
# Root reads every folder; without that right the tests can make one that the cleaner can't read.
drop=""
if [ "$(id -u)" = 0 ] && setpriv --bounding-set -dac_override,-dac_read_search true 2>/dev/null; then
  drop="setpriv --bounding-set -dac_override,-dac_read_search"
fi
xvfb-run -a $drop dotnet test "$top/tests/syteren.Tests.csproj" --no-build "$@"
