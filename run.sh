#!/usr/bin/env bash
# Starts a program with its registry values, databases and stand-ins, all in .run/run.
# Usage: ./run.sh agent
set -uo pipefail
cd "$(dirname "$0")"
source ./env.sh run

AGENT_BIN=002_CyveVelPublisherPublisingAgent/bin/Debug/net48
AGENT_SCHEMA=002_CyveVelPublisherPublisingAgent/src/Database/AgentDatabase.sql
AGENT_DIR="$RUN_DIR/agent"
AGENT_DB="$AGENT_DIR/agent.db"

build() {
    dotnet build CyveVel.sln -v q -nologo -clp:ErrorsOnly
}

xml_escape() {
    printf '%s' "$1" | sed -e 's/&/\&amp;/g' -e 's/</\&lt;/g' -e 's/>/\&gt;/g' -e 's/"/\&quot;/g' -e "s/'/\\&apos;/g"
}

# write_registry 'Software\CyveVel\Agent' Name=value ... : the string values of one HKLM key,
# written as Mono's file-backed registry keeps them
# ($MONO_REGISTRY_PATH/LocalMachine/<key path in lower case>/values.xml); replaces the key's values.
write_registry() {
    local dir="$MONO_REGISTRY_PATH/LocalMachine/$(printf '%s' "$1" | tr '\\' '/' | tr '[:upper:]' '[:lower:]')"
    shift
    mkdir -p "$dir"
    {
        echo "<values>"
        for pair in "$@"; do
            printf '<value name="%s"\ntype="string">%s</value>\n' "$(xml_escape "${pair%%=*}")" "$(xml_escape "${pair#*=}")"
        done
        echo "</values>"
    } > "$dir/values.xml"
}

# create_database FILE SCHEMA: creates the database from the schema unless it exists.
create_database() {
    [ -f "$1" ] || sqlite3 "$1" < "$2"
}

# SQL string literal of $1 (single quotes doubled).
sql_quote() {
    printf "'%s'" "${1//\'/\'\'}"
}

setup_agent() {
    mkdir -p "$AGENT_DIR/logs" "$AGENT_DIR/Dump"
    create_database "$AGENT_DB" "$AGENT_SCHEMA" || return 1
    write_registry 'Software\CyveVel\Agent' DatabasePath="$AGENT_DB" LogFolder="$AGENT_DIR/logs" \
        LogPath="$AGENT_DIR/logs" InstallPath="$AGENT_DIR/" SyncNow=1
}

# store_agent_entity ENTITY_ID: the entity's token and DC settings from the control-server
# stand-in, stored in the agent database.
store_agent_entity() {
    local token dc
    token=$(curl -fsS "$CONTROL_SERVER_URL/stub/token/$1") || return 1
    dc=$(curl -fsS "$CONTROL_SERVER_URL/stub/dcsettings/$1") || return 1
    sqlite3 "$AGENT_DB" "UPDATE tblSetting SET Token=$(sql_quote "$token"), DCSetting=$(sql_quote "$dc") WHERE Id=1"
}

case "${1:-}" in
    agent)
        build || exit 1
        setup_agent || exit 1
        trap stop_stand_ins EXIT
        start_stand_ins || exit 1
        store_agent_entity 1 || exit 1
        (cd "$AGENT_BIN" && mono CyveVel.Publisher.PublisingAgent.exe)
        ;;
    *)
        echo "usage: $0 agent" >&2
        exit 2
        ;;
esac
