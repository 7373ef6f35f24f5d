#!/usr/bin/env python3
"""Stand-in for the online coordinate service, not part of the project: a small HTTP server on
127.0.0.1 that answers GET /projects/coordinateservice/json/?from=WGS84&to=ETRS-TM35FIN&n=..&e=..
with {"N":<northing>,"E":<easting>}, computed by Debian's cs2cs (proj-bin). The program's fixed
URL reaches it through http_proxy=http://127.0.0.1:PORT, so the request line carries the
absolute URL. An unknown system or a missing value gets an error answer, {"error":"..."}.
Usage: server.py [PORT] (default 8089)"""
import http.server, subprocess, sys
from urllib.parse import urlsplit, parse_qs

SYSTEMS = {"WGS84": "EPSG:4326", "ETRS-TM35FIN": "EPSG:3067"}


def axes(system, n, e):
    # cs2cs reads and writes EPSG:4326 as latitude longitude, EPSG:3067 as easting northing.
    return (n, e) if system == "WGS84" else (e, n)


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        source, target = query.get("from"), query.get("to")
        try:
            if url.path != "/projects/coordinateservice/json/":
                raise ValueError("unknown path " + url.path)
            if source not in SYSTEMS or target not in SYSTEMS:
                raise ValueError("unknown coordinate system")
            if "n" not in query or "e" not in query:
                raise ValueError("missing value n or e")
            n, e = float(query["n"]), float(query["e"])
            out = subprocess.run(["cs2cs", "-f", "%.6f", SYSTEMS[source], SYSTEMS[target]],
                                 input="%r %r\n" % axes(source, n, e), capture_output=True,
                                 text=True, check=True).stdout.split()
            n, e = axes(target, *out[:2])
            body = '{"N":%s,"E":%s}' % (n, e)
        except (ValueError, subprocess.CalledProcessError) as error:
            body = '{"error":"%s"}' % str(error).replace('"', "'")
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body.encode())


http.server.HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8089),
                       Handler).serve_forever()
