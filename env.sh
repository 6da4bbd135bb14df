# Sourced by test.sh and run.sh: the folder of the run, Mono's file-backed registry inside it, and
# the start and stop of the stand-ins.
export RUN_DIR="$PWD/.run/$1"
mkdir -p "$RUN_DIR"
export MONO_REGISTRY_PATH="$RUN_DIR/registry"
export MONO_IOMAP=all
source stubs/ad/settings.env
export CONTROL_SERVER_URL="${CONTROL_SERVER_URL:-http://127.0.0.1:5080}"

start_stand_ins() {
    bash stubs/ad/start.sh "$RUN_DIR"
}

stop_stand_ins() {
    bash stubs/ad/stop.sh "$RUN_DIR"
}
