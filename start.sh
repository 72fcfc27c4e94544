#!/usr/bin/env bash
# Builds PELNEVAN.sln, starts the SeldeRel web service replacement (stubs/SeldeRelWS) on 127.0.0.1 and opens
# the add-in (PELNEVAN/PELNEVAN.AddIn) in the Visual Studio stand-in (stubs/DevEnv) with a C# project of this tree.
#   bash start.sh [project.csproj]      users demo / demo (SELDEREL_USER=name:password to change) and demo2 / demo2
#   SELDEREL_VERSION (default 1.0.0.0) and SELDEREL_UPDATE (a folder; default none) set --version and --update.
# Without $DISPLAY the window runs under xvfb-run.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
project=${1:-TELSALIA.Infra.Controls.Utils/TELSALIA.Infra.Controls.Utils.csproj}
dotnet build PELNEVAN.sln -nologo -v q
# The add-in's PELNEVAN.dll.config points WSUrl at http://127.0.0.1:8731/SeldeRelWS.asmx.
mono stubs/SeldeRelWS/bin/Debug/SeldeRelWS.exe --port 8731 --user "${SELDEREL_USER:-demo:demo}" --user demo2:demo2 \
  --version "${SELDEREL_VERSION:-1.0.0.0}" ${SELDEREL_UPDATE:+--update "$SELDEREL_UPDATE"} &
ws=$!
trap 'kill $ws 2>/dev/null' EXIT
x=()
[ -n "${DISPLAY:-}" ] || x=(xvfb-run -a -s "-screen 0 1280x1024x24")
"${x[@]}" mono stubs/DevEnv/bin/Debug/DevEnv.exe PELNEVAN/bin/Debug/PELNEVAN.AddIn "$project"
