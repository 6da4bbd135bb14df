#!/bin/sh
# Stand-in for Active Directory used for development and tests: stops the slapd that
# start.sh RUN_DIR started, through its pid file in RUN_DIR/ad.
# Usage: stop.sh RUN_DIR
set -u
[ $# -eq 1 ] || { echo "usage: $0 RUN_DIR" >&2; exit 2; }
PID_FILE=$1/ad/slapd.pid
[ -f "$PID_FILE" ] || { echo "not running (no $PID_FILE)"; exit 0; }
PID=$(cat "$PID_FILE")
# Only a slapd process is signalled, never whatever reused a stale pid.
if [ -n "$PID" ] && tr '\0' ' ' < "/proc/$PID/cmdline" 2>/dev/null | grep -q slapd; then
    kill "$PID"
    i=0
    while kill -0 "$PID" 2>/dev/null && [ $i -lt 50 ]; do
        i=$((i + 1)); sleep 0.2
    done
    if kill -0 "$PID" 2>/dev/null; then
        kill -9 "$PID" 2>/dev/null
    fi
fi
rm -f "$PID_FILE"
echo "stopped"
