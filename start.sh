#!/usr/bin/env bash
# Starts the program after the build (dotnet build NeoPhotoMesa.slnx -c Release):
#   bash start.sh [library.photomesadb]
# It records the data-access registration the program checks for, then runs the program with
# mono (under xvfb-run when there is no display). The code builds paths with backslashes, hence
# MONO_IOMAP=all. The default library and the window state live in the documents folder ($HOME).
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
bash "$here/stubs/OleDb/register-mdac.sh"
export MONO_IOMAP=all
# Stand-ins for the desktop programs the photo commands call (explorer.exe for Locate on Disk).
export PATH="$here/stubs/Desktop:$PATH"
exe="$here/NeoPhotoMesaView/bin/Release/NeoPhotoMesaView.exe"
if [ -n "${DISPLAY:-}" ]; then
  exec mono "$exe" "$@"
else
  exec xvfb-run -a -s "-screen 0 1280x1024x24" mono "$exe" "$@"
fi
