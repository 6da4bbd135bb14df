# Sourced by test.sh and run.sh: the folder of the run, Mono's file-backed registry inside it, and
# the start and stop of the stand-ins.
export RUN_DIR="$PWD/.run/$1"
mkdir -p "$RUN_DIR"
export MONO_REGISTRY_PATH="$RUN_DIR/registry"
export MONO_IOMAP=all
source stubs/ad/settings.env
export CONTROL_SERVER_URL="${CONTROL_SERVER_URL:-http://127.0.0.1:5080}"

# The control-server stand-in is built apart from CyveVel.sln (net10.0) and answers at $CONTROL_SERVER_URL.
start_stand_ins() {
    bash stubs/ad/start.sh "$RUN_DIR"
    stop_control_server
    dotnet build stubs/ControlServer/ControlServer.csproj -v q -nologo -clp:ErrorsOnly >/dev/null || return 1
    AD_HOST=$AD_HOST AD_PORT=$AD_PORT AD_ADMIN_DN=$AD_ADMIN_DN AD_ADMIN_PASSWORD=$AD_ADMIN_PASSWORD \
        dotnet stubs/ControlServer/bin/Debug/net10.0/ControlServer.dll --urls "$CONTROL_SERVER_URL" >"$RUN_DIR/controlserver.log" 2>&1 &
    echo $! >"$RUN_DIR/controlserver.pid"
    for _ in $(seq 60); do
        curl -s "$CONTROL_SERVER_URL/Status" >/dev/null && return 0
        sleep 1
    done
    echo "control server does not answer at $CONTROL_SERVER_URL (see $RUN_DIR/controlserver.log)" >&2
    return 1
}

stop_control_server() {
    [ -f "$RUN_DIR/controlserver.pid" ] && kill "$(cat "$RUN_DIR/controlserver.pid")" 2>/dev/null
    rm -f "$RUN_DIR/controlserver.pid"
}

stop_stand_ins() {
    bash stubs/ad/stop.sh "$RUN_DIR"
    stop_control_server
}
