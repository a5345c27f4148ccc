#!/usr/bin/env python3
"""Local stand-in for the game's two web services, for runs and tests on this machine.

- Tracking: every PUT is accepted (200); its path and body (one batch of events) are printed
  and appended to the log file.
- Cross-promotion: every GET is answered with the file of that path (query ignored) under the
  data folder, stubs/data by default; a missing file gets 404.

Usage: server.py [--port 8780] [--data DIR] [--log FILE]
"""
import argparse
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, unquote

parser = argparse.ArgumentParser()
parser.add_argument("--port", type=int, default=8780)
parser.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "data"))
parser.add_argument("--log", default="received-batches.log")
args = parser.parse_args()


class Handler(BaseHTTPRequestHandler):
    # Keeps connections open as the client expects; under HTTP/1.0 each one is closed after its
    # response, and a client reusing it in that moment loses its next request.
    protocol_version = "HTTP/1.1"

    def do_PUT(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8", "replace")
        entry = "PUT %s\n%s\n" % (self.path, body)
        with open(args.log, "a", encoding="utf-8") as log:
            log.write(entry)
        print(entry, flush=True)
        self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()

    def do_GET(self):
        relative = unquote(urlsplit(self.path).path).lstrip("/")
        path = os.path.realpath(os.path.join(args.data, relative))
        if not path.startswith(os.path.realpath(args.data)) or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
print("Stand-in server on http://127.0.0.1:%d, data in %s" % (args.port, os.path.realpath(args.data)), flush=True)
try:
    server.serve_forever()
except KeyboardInterrupt:
    sys.exit(0)
