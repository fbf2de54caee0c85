#!/bin/sh
# Builds every project into bin/. "./build.sh test" then runs all the tests under Xvfb, with
# openbox as its window manager, and writes the runner's results to TestResults.xml.
set -e
cd "$(dirname "$0")"
dotnet build RadarSmartCopyPaste.slnx -nologo -v q
gcc -shared -fPIC -o bin/libuser32.so stubs/user32/user32.c -lX11 -lXfixes -lpthread
cp bin/libuser32.so bin/libUser32.so
[ "$1" = test ] || exit 0
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
MONO_WINFORMS_XIM_STYLE=disabled xvfb-run -a -s "-screen 0 1280x1024x24" sh -c \
  "openbox >/dev/null 2>&1 & sleep 1; mono '$runner' bin/Tests.dll -noshadow -parallel none -xml TestResults.xml"
