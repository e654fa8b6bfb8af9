#!/usr/bin/env bash
# 启动示例站点 jqgrid:nginx(127.0.0.1:端口) -> fastcgi-mono-server4,前台运行,结束时停掉两者。
# 用法: ./start.sh [端口]      端口默认取环境变量 PORT,再默认 8080;FastCGI 用 FCGI_PORT(默认 端口+1)
set -eu
root="$(cd "$(dirname "$0")" && pwd)"
site="$root/jqgrid"
port="${1:-${PORT:-8080}}"
fcgi="${FCGI_PORT:-$((port + 1))}"

dotnet build "$site/jqgrid.csproj" -nologo -v q

run="$(mktemp -d)"
cat > "$run/nginx.conf" <<CONF
worker_processes 1;
daemon off;
pid $run/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    server {
        listen 127.0.0.1:$port;
        root $site;
        index Default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:$fcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF

pids=()
stop() { kill "${pids[@]}" 2>/dev/null || true; wait; rm -rf "$run"; }
trap stop EXIT
trap 'exit 0' INT TERM
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"$fcgi" & pids+=($!)
nginx -c "$run/nginx.conf" & pids+=($!)
echo "http://127.0.0.1:$port/Default.aspx"
wait -n
