#!/bin/bash
# Builds everything, then runs every tests/*/ project's assembly under Mono and Xvfb.
cd "$(dirname "$0")/.."
dotnet build FaceLogon.slnx -v q -nologo || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export LD_LIBRARY_PATH="$PWD/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
asms=$(ls bin/*.Tests.dll)
xvfb-run -a mono "$runner" $asms -parallel none -noshadow -noappdomain
