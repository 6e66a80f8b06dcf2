#!/bin/sh
# Starts the wizard under Mono with the stand-ins for the host programs it calls:
# explorer.exe from this folder on PATH, and the Windows font folder's monofont.ttf
# as a link to Debian's DejaVu Sans Mono under C:/Windows/Fonts in the working directory.
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "C:/Windows/Fonts"
ln -sf /usr/share/fonts/truetype/dejavu/DejaVuSansMono.ttf "C:/Windows/Fonts/monofont.ttf"
PATH="$here:$PATH" exec mono "$here/../src/bin/Debug/net48/EMLConverterWizard.exe" "$@"
