# Sourced by start.sh and test.sh: the Windows-like environment the program reads, with every
# folder under the root given as $1.
root=$1
export USERPROFILE="$root/Users/user"
export ALLUSERSPROFILE="$root/Users/All Users"
export SystemRoot="$root/Windows" windir="$root/Windows"
export TEMP="$root/Temp" TMP="$root/Temp" TMPDIR="$root/Temp"
export MONO_IOMAP=all
mkdir -p "$USERPROFILE/Start Menu/Programs" "$ALLUSERSPROFILE/Start Menu/Programs" \
  "$SystemRoot/Temp" "$SystemRoot/system32" "$SystemRoot/Fonts" "$TEMP"
