#!/usr/bin/env bash
# One entry point for the whole program (see README.md):
#   ./run.sh test         install what is needed, start MariaDB with the schema, build, run all tests
#   ./run.sh server [OT|Bau|Test]  start the shard server (as that server type) with its console client
#   ./run.sh projecttool  start ProjectTool (under Xvfb when there is no display)
#   ./run.sh example      run the LORVITRA example
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1

install() {
	local need=""
	for p in mono-complete xvfb xauth mariadb-server \
		gcc libcurl4-openssl-dev libx11-dev vsftpd lighttpd xdotool fonts-liberation; do
		dpkg -s $p >/dev/null 2>&1 || need="$need $p"
	done
	if [ -n "$need" ]; then
		apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need
	fi
}

database() {
	if ! mysqladmin ping >/dev/null 2>&1; then
		mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
		(mysqld_safe >/dev/null 2>&1 &)
		for i in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
	fi
	if [ -d 003_Server/sql ]; then
		for f in 003_Server/sql/*.sql; do mysql < "$f"; done
	fi
}

build() {
	# The native stand-ins of stubs/native go next to every LORVITRA.dll, where the dllmaps of
	# LORVITRA.dll.config find them.
	mkdir -p stubs/bin
	gcc -shared -fPIC -O2 -o stubs/bin/libwininet.so stubs/native/wininet.c -lcurl -lpthread
	gcc -shared -fPIC -O2 -o stubs/bin/libuser32.so stubs/native/user32.c -lX11 -lpthread
	for n in kernel32 winmm shell32; do gcc -shared -fPIC -O2 -o stubs/bin/lib$n.so stubs/native/$n.c; done
	dotnet build ME.slnx -c Release -v q -nologo
	for d in $(find . -path '*/bin/*' -name LORVITRA.dll -printf '%h\n'); do cp stubs/bin/*.so "$d"; done
}

case "$1" in
	test)
		install; database; build
		xvfb-run -a dotnet test ME.slnx -c Release --no-build -v q -nologo
		;;
	server)
		shift; database; build
		# folders the shard writes its lists and error reports into (relative to its working directory)
		mkdir -p 003_Server/bin/Release/net48/misc_output 003_Server/bin/Release/net48/e:/www/staff
		cd 003_Server/bin/Release/net48 && exec mono Server.exe "$@"
		;;
	projecttool)
		build
		if [ -z "$DISPLAY" ]; then exec xvfb-run -a mono 002_ProjectTool/bin/Release/net48/ProjectTool.exe; fi
		exec mono 002_ProjectTool/bin/Release/net48/ProjectTool.exe
		;;
	example)
		build
		exec mono 001_LORVITRA/example/bin/Release/net48/Example.exe
		;;
	*)
		sed -n '2,6p' "$0"; exit 1
		;;
esac
