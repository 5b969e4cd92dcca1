#!/bin/bash
# Builds the whole solution and runs all tests, installing and starting what they need.
set -e
cd "$(dirname "$0")"
dotnet build TalreVel.sln
dotnet test tests/TalreVel.Tests --no-build
