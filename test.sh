#!/usr/bin/env bash
# Builds PELNEVAN.sln and runs every test under Mono and Xvfb. The exit code is the result.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build PELNEVAN.sln -nologo -v q
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
cd tests/PELNEVAN.Tests/bin/Debug
rc=0
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" PELNEVAN.Tests.dll -parallel none -noshadow "$@" 2>&1 | tee run.log || rc=$?
# The runner's summary as the plain closing line: "N passed, N failed".
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' run.log |
  awk '{ print "tests: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed" (($4 > 0) ? ", " $4 " skipped" : "") }'
exit $rc
