#!/usr/bin/env bash
# Starts a program with its registry values, database and stand-ins; the run's files live in .run/run.
# Usage: ./run.sh agent | publisher-utility | sentitems-utility
set -uo pipefail
cd "$(dirname "$0")"
source ./env.sh run

# Writes string values into Mono's file-backed registry: one folder per key (lower case) under
# $MONO_REGISTRY_PATH/LocalMachine, the key's values in values.xml; other values of the key stay.
# Usage: write_key 'Software\X' Name=Value...
write_key() {
    local file="$MONO_REGISTRY_PATH/LocalMachine/$(tr 'A-Z\\' 'a-z/' <<<"$1")/values.xml" xml pair value
    shift
    mkdir -p "$(dirname "$file")"
    xml=$(cat "$file" 2>/dev/null || echo "<values>")
    xml="${xml%</values>*}"
    for pair in "$@"; do
        value="${pair#*=}"; value="${value//&/\&amp;}"; value="${value//</\&lt;}"; value="${value//>/\&gt;}"
        xml=$(sed -z "s|<value name=\"${pair%%=*}\"[^<]*</value>\n||" <<<"$xml")
        xml+=$'\n'"<value name=\"${pair%%=*}\" type=\"string\">$value</value>"
    done
    printf '%s\n</values>\n' "$xml" >"$file"
}

# SQL string literal of $1 (single quotes doubled).
sql_quote() {
    printf "'%s'" "${1//\'/\'\'}"
}

AGENT_DB="$RUN_DIR/agent/agent.db"

# The agent's registry values and its database (created from the shipped schema if missing).
setup_agent() {
    mkdir -p "$RUN_DIR/agent/logs" "$RUN_DIR/agent/Dump"
    write_key 'Software\CyveVel\Agent' "DatabasePath=$AGENT_DB" "LogFolder=$RUN_DIR/agent/logs" \
        "LogPath=$RUN_DIR/agent/logs" "InstallPath=$RUN_DIR/agent/" SyncNow=1
    [ -f "$AGENT_DB" ] || sqlite3 "$AGENT_DB" <002_CyveVelPublisherPublisingAgent/src/Database/AgentDatabase.sql
}

# Stores a fresh token of entity $1 and its DC settings from the control-server stand-in in the agent database,
# unless a token is stored already (by an earlier run or by the configuration utility's Save).
store_agent_entity() {
    local token dc
    [ -z "$(sqlite3 "$AGENT_DB" "SELECT Token FROM tblSetting WHERE Id=1")" ] || return 0
    token=$(curl -fsS "$CONTROL_SERVER_URL/stub/token/$1") || return 1
    dc=$(curl -fsS "$CONTROL_SERVER_URL/stub/dcsettings/$1") || return 1
    sqlite3 "$AGENT_DB" "UPDATE tblSetting SET Token=$(sql_quote "$token"), DCSetting=$(sql_quote "$dc") WHERE Id=1"
}

case "${1:-}" in
agent)
    dotnet build CyveVel.sln -v q -nologo -clp:ErrorsOnly || exit 1
    setup_agent || exit 1
    trap stop_stand_ins EXIT
    start_stand_ins || exit 1
    store_agent_entity 1 || exit 1
    (cd 002_CyveVelPublisherPublisingAgent/bin/Debug/net48 && mono CyveVel.Publisher.PublisingAgent.exe)
    ;;
publisher-utility)
    dotnet build CyveVel.sln -v q -nologo -clp:ErrorsOnly || exit 1
    setup_agent || exit 1
    trap stop_stand_ins EXIT
    start_stand_ins || exit 1
    store_agent_entity 1 || exit 1
    exe=001_CyveVelPublisherConfigUtility/bin/Debug/net48/CyveVel.Publisher.ConfigUtility.exe
    if [ -n "${DISPLAY:-}" ]; then mono "$exe"; else xvfb-run -a mono "$exe"; fi
    ;;
sentitems-utility)
    project=003_CyveVelServicesSIConfigUtility
    dotnet build $project/CyveVel.Services.SI.ConfigUtility.csproj -v q -nologo -clp:ErrorsOnly || exit 1
    database="$RUN_DIR/sentitems.db"
    write_key 'Software\CyveVel\Sent Items' "DatabasePath=$database" "InstallPath=$RUN_DIR/" BuildNo=1.0.0 \
        "ReleaseDate=$(git log -1 --format=%cs)" "MultipleEntities=${MULTIPLE_ENTITIES:-1}"
    write_key 'Software\CyveVel\Agent' "LogPath=$RUN_DIR/logs"
    [ -f "$database" ] || sqlite3 "$database" <$project/src/Database/SentItemsDatabase.sql || exit 1
    start_stand_ins
    trap stop_stand_ins EXIT
    exe=$project/bin/Debug/net48/CyveVel.Services.SI.ConfigUtility.exe
    if [ -n "${DISPLAY:-}" ]; then mono "$exe"; else xvfb-run -a mono "$exe"; fi
    ;;
*)
    echo "usage: $0 agent | publisher-utility | sentitems-utility" >&2
    exit 2
    ;;
esac
