#!/bin/sh
# Stand-in for Windows's notepad.exe (installed as notepad.exe on PATH by scripts/stubs.sh):
# prints the path of the file it was asked to open, and its text.
echo "notepad: $1"
cat "$1"
