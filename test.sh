#!/usr/bin/env bash
# Builds PELNEVAN.sln and runs every test under Mono and Xvfb. The exit code is the result.
set -eu
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build PELNEVAN.sln -nologo -v q
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
cd tests/PELNEVAN.Tests/bin/Debug
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" PELNEVAN.Tests.dll -parallel none -noshadow "$@"
