"""Stand-in for the IP-location web service that IPinquiry calls (it can't be reached from here).

An HTTPS server on 127.0.0.1:443: the path alone answers 200; ?query=IP answers with the location
of that IP from ranges.txt beside this file, as "location":"...","titlecont", encoded as the
request's oe= asks (gbk) with that charset in Content-Type; an IP in no range gets no location.
Usage: server.py CERT KEY
"""
import ipaddress
import json
import os
import ssl
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

HERE = os.path.dirname(os.path.abspath(__file__))


def load_ranges():
    ranges = []
    with open(os.path.join(HERE, "ranges.txt"), encoding="utf-8") as table:
        for line in table:
            if line.strip() and not line.startswith("#"):
                network, location = line.split(None, 1)
                ranges.append((ipaddress.ip_network(network), location.strip()))
    return ranges


RANGES = load_ranges()


def locate(ip):
    try:
        address = ipaddress.ip_address(ip)
    except ValueError:
        return None
    for network, location in RANGES:
        if address.version == network.version and address in network:
            return location
    return None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        query = parse_qs(urlparse(self.path).query)
        charset = query.get("oe", ["utf-8"])[0]
        data = []
        if "query" in query:
            location = locate(query["query"][0])
            if location is not None:
                data.append({"location": location, "titlecont": "IP地址查询", "origip": query["query"][0]})
        body = json.dumps({"status": "0", "data": data}, ensure_ascii=False, separators=(",", ":"))
        payload = body.encode(charset)
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=" + charset)
        self.send_header("Content-Length", str(len(payload)))
        self.end_headers()
        self.wfile.write(payload)

    def log_message(self, format, *args):
        pass


def main():
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(sys.argv[1], sys.argv[2])
    server = ThreadingHTTPServer(("127.0.0.1", 443), Handler)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
