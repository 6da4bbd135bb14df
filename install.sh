#!/usr/bin/env bash
# Installs the Debian packages the build, the programs and the stand-ins need (run as root).
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
apt-get update -qq
apt-get install -y -qq mono-complete xvfb xauth slapd ldap-utils sqlite3 curl >/dev/null
