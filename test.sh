#!/usr/bin/env bash
# Builds everything and runs all tests (under Xvfb, with MONO_IOMAP=all for the code's backslash paths).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/ZennoZa.Tests -nologo -v q
MONO_IOMAP=all xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  tests/ZennoZa.Tests/bin/Debug/net48/ZennoZa.Tests.dll -noshadow
