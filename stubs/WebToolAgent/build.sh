#!/bin/sh
# Builds the WebToolAgent stand-in (WebToolAgent.c; see its head for what it is).
#   build.sh [OUTDIR]            Linux: OUTDIR/WebToolAgent.dll.so, the first name .NET on Linux
#                                looks for in the app's folder for DllImport("WebToolAgent.dll")
#   build.sh --windows [OUTDIR]  Windows x64 (the program is AnyCPU): OUTDIR/WebToolAgent.dll,
#                                with Debian's mingw-w64 cross compiler, installed when missing
# OUTDIR defaults to bin/ beside this script.
set -e
here=$(cd "$(dirname "$0")" && pwd)
if [ "$1" = "--windows" ]; then
    shift
    out=${1:-$here/bin}
    if ! command -v x86_64-w64-mingw32-gcc >/dev/null; then
        sudo=; [ "$(id -u)" = 0 ] || sudo=sudo
        $sudo apt-get update && $sudo apt-get install -y gcc-mingw-w64-x86-64
    fi
    mkdir -p "$out"
    x86_64-w64-mingw32-gcc -O2 -Wall -s -shared -static-libgcc -o "$out/WebToolAgent.dll" "$here/WebToolAgent.c" -lole32
else
    out=${1:-$here/bin}
    mkdir -p "$out"
    gcc -O2 -Wall -s -shared -fPIC -o "$out/WebToolAgent.dll.so" "$here/WebToolAgent.c" -lpthread
fi
