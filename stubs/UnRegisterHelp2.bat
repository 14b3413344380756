#!/bin/sh
# Stand-in for the Help 2 unregistration script that comes with the compiled help.
echo "help unregistered: $1"
