#!/usr/bin/env bash
# bash run.sh test     builds everything and runs all tests
# bash run.sh example  builds everything and starts the example program on the current display
# Starts PostgreSQL and Xvfb (with a window manager) when they are not running and (re)loads example/sql/schema.sql.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

start_db() {
	local ver
	ver=$(ls /usr/lib/postgresql | sort -n | tail -n 1)
	pg_lsclusters -h | grep -q online || pg_ctlcluster "$ver" main start
	local q='psql -qtAc'
	[ "$(su postgres -c "$q \"select 1 from pg_roles where rolname='torrelio'\"")" = 1 ] ||
		su postgres -c "$q \"create role torrelio login password 'torrelio'\""
	[ "$(su postgres -c "$q \"select 1 from pg_database where datname='torrelio'\"")" = 1 ] ||
		su postgres -c "createdb -O torrelio torrelio"
	PGPASSWORD=torrelio PGOPTIONS="-c client_min_messages=warning" psql -h localhost -U torrelio -d torrelio -q -v ON_ERROR_STOP=1 \
		-f example/sql/schema.sql
}

start_x() {
	if [ -z "${DISPLAY:-}" ]; then
		local n=99
		while [ -e "/tmp/.X$n-lock" ]; do n=$((n + 1)); done
		Xvfb ":$n" -screen 0 1280x1024x24 >/dev/null 2>&1 &
		started="$!"
		export DISPLAY=":$n"
		sleep 2
		# a window manager gives forms the keyboard focus (Enter moves on, F keys click);
		# an empty key table keeps F11 for the forms
		matchbox-window-manager -use_titlebar no -kbdconfig /dev/null >/dev/null 2>&1 &
		started="$started $!"
		sleep 1
	fi
}

case "${1:-test}" in
	test)
		started=""
		trap 'kill $started 2>/dev/null' EXIT
		start_db
		start_x
		dotnet test tests/torrelio.Tests/torrelio.Tests.csproj
		;;
	example)
		start_db
		start_x
		dotnet build example/example.csproj
		cd example/bin/Debug/net48 && exec mono example.exe
		;;
	*)
		echo "usage: bash run.sh [test|example]" >&2
		exit 2
		;;
esac
