#!/bin/sh
# Stand-in for the Help 2 registration script that comes with the compiled help.
echo "help registered: $1"
