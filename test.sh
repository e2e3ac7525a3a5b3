#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono; WinForms needs a display, so under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
xvfb-run -a dotnet test colymp.slnx "$@"
