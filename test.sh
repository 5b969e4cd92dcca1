#!/bin/bash
# Builds the whole solution and runs all tests, installing and starting what they need.
set -e
cd "$(dirname "$0")"
# The serial tests join two pseudo-terminals with socat.
command -v socat >/dev/null || (apt-get update && apt-get install -y socat)
dotnet build TalreVel.sln
dotnet test tests/TalreVel.Tests --no-build
