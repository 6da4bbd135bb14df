#!/usr/bin/env bash
# Builds everything and runs the tests, with the AD and control-server stand-ins started for the
# run and stopped after it. Registry, databases and logs live in .run/test.
set -uo pipefail
cd "$(dirname "$0")"
source ./env.sh test
dotnet build CyveVel.sln -v q -nologo -clp:ErrorsOnly || exit 1
start_stand_ins
xvfb-run -a dotnet test tests/CyveVel.Tests/CyveVel.Tests.csproj --no-build -nologo --logger "trx;LogFileName=results.trx" --results-directory "$RUN_DIR/results" "$@"
status=$?
stop_stand_ins
exit $status
