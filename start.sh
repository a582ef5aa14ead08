#!/usr/bin/env bash
# Starts the program: its PostgreSQL server and database (created with the sample budget when
# missing), then the program under Mono, under Xvfb when there is no display.
set -euo pipefail
cd "$(dirname "$0")"
bash PrinoTia.ExpressBudget.DataLayer/start-database.sh expressbudget
dotnet build PrinoTia.ExpressBudget/ExpressBudget.csproj -nologo -v q
exe=PrinoTia.ExpressBudget/bin/Debug/net48/ExpressBudget.exe
if [ -n "${DISPLAY:-}" ]; then
  exec mono "$exe"
else
  exec xvfb-run -a mono "$exe"
fi
