# Sourced by start.sh and test.sh (with $top set): builds the Windows stand-ins of stubs/ into
# stubs/bin, puts each DLL name the program uses on LD_LIBRARY_PATH and regedit.exe, RegEdit.exe
# and notepad.exe on PATH, then imports stubs/seed.reg, the keys every Windows has.
bin="$top/stubs/bin"
mkdir -p "$bin"
if [ "$top/stubs/winapi.c" -nt "$bin/libwinapi.so" ]; then
  gcc -shared -fPIC $(pkg-config --cflags mono-2) -o "$bin/libwinapi.so" "$top/stubs/winapi.c"
fi
for n in advapi32 Advapi32 kernel32 Shell32 shell32 Shlwapi shlwapi user32; do
  ln -sf libwinapi.so "$bin/lib$n.so"
done
if [ "$top/stubs/regedit/regedit.cs" -nt "$bin/regedit-tool.exe" ]; then
  mcs -nologo -out:"$bin/regedit-tool.exe" "$top/stubs/regedit/regedit.cs"
fi
for n in regedit.exe RegEdit.exe; do
  printf '#!/bin/sh\nexec mono "%s/regedit-tool.exe" "$@"\n' "$bin" > "$bin/$n"
done
cp "$top/stubs/notepad.sh" "$bin/notepad.exe"
chmod +x "$bin/regedit.exe" "$bin/RegEdit.exe" "$bin/notepad.exe"
export PATH="$bin:$PATH" LD_LIBRARY_PATH="$bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
mono "$bin/regedit-tool.exe" /I /S "$top/stubs/seed.reg"
