#!/usr/bin/env bash
# Builds everything and runs the tests on a new test database, under Xvfb when there is no display.
set -euo pipefail
cd "$(dirname "$0")/.."
bash PrinoTia.ExpressBudget.DataLayer/start-database.sh expressbudget_test fresh
dotnet build ExpressBudget.slnx
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
if [ -n "${DISPLAY:-}" ]; then
  mono "$runner" tests/bin/Debug/net48/Tests.dll
else
  xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll
fi
