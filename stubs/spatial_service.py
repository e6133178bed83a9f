#!/usr/bin/env python3
"""STAND-IN for the remote spatial data service, for runs and tests on this machine.

It answers just the requests ELMETOR sends, on a loopback port, in the shapes its parsers read:
the data source listing, delete and $metadata; the LoadDataSource dataflow (csv, pipe, tab or XML
body) that creates or replaces a data source; and the Geocode dataflow, which places each entity
from gazetteer.csv beside this file. Every dataflow job is done when it is created. A request whose
key is not the one in the key file gets 401. Data is kept in memory while it runs.

    python3 stubs/spatial_service.py --port 8099 --key-file <folder of ELMETOR.exe>/bingkey.txt

The key file is written with a new key when it does not exist.
"""
import argparse
import csv
import datetime
import os
import secrets
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs, unquote
from xml.sax.saxutils import escape, quoteattr

XS = "{http://www.w3.org/2001/XMLSchema}"
GEO = "http://schemas.microsoft.com/search/local/2010/5/geocode"
REST = "http://schemas.microsoft.com/search/local/ws/rest/v1"
ET.register_namespace("", GEO)
ADDRESS = ["AddressLine", "AdminDistrict", "Locality", "CountryRegion", "PostalCode"]
EDM_TO_XS = {"int64": "long", "int32": "int", "datetime": "dateTime"}

lock = threading.Lock()
sources = {}   # name -> {"entity", "columns": [(name, type, key)], "rows", "updated", "queryKey"}
jobs = {}      # id -> {"kind", "description", "created", "count", "succeeded", "failed"}


def now():
    return datetime.datetime.now().replace(microsecond=0).isoformat()


def load_gazetteer():
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "gazetteer.csv"), newline="") as f:
        return list(csv.DictReader(f))


def split_cells(line, separator):
    """Splits on the separator outside quotes and parentheses; strips one pair of quotes."""
    if separator != ",":
        return line.split(separator)
    cells, current, quoted, depth = [], "", False, 0
    for ch in line:
        if ch == '"':
            quoted = not quoted
        elif ch == "(" and not quoted:
            depth += 1
        elif ch == ")" and not quoted:
            depth -= 1
        elif ch == "," and not quoted and depth == 0:
            cells.append(current)
            current = ""
            continue
        current += ch
    cells.append(current)
    return [c[1:-1] if len(c) > 1 and c.startswith('"') and c.endswith('"') else c for c in cells]


def parse_delimited(body, separator):
    lines = [l for l in body.splitlines() if l.strip()]
    entity = lines[0].split(",")[2].strip()
    columns = []
    for cell in split_cells(lines[1], separator):
        name, spec = cell.split("(", 1)
        parts = spec.rstrip(")").split(",")
        edm = parts[0].split(".")[-1]
        columns.append((name, EDM_TO_XS.get(edm.lower(), edm.lower()), len(parts) > 1))
    rows = [dict(zip([c[0] for c in columns], split_cells(l, separator))) for l in lines[2:]]
    return entity, columns, rows


def parse_xml(body):
    root = ET.fromstring(body)
    schema = next(root.iter(XS + "schema"))
    entity = list(root.iter(XS + "element"))[1].get("name")
    key = next(schema.iter(XS + "field")).get("xpath")
    columns = [(e.get("name"), e.get("type").split(":")[-1], e.get("name") == key)
               for e in schema.iter(XS + "element") if e.get("type")]
    rows = [{c[0]: (row.findtext(c[0]) or "") for c in columns} for row in root.iter(entity)]
    return entity, columns, rows


def place(request, gazetteer):
    """Forward: the first entry whose fields equal every address field given. Reverse: the
    nearest entry, answered at the asked point."""
    location = request.find("{%s}Location" % GEO)
    if location is not None:
        try:
            lat, lon = float(location.get("Latitude")), float(location.get("Longitude"))
        except (TypeError, ValueError):
            return None
        entry = min(gazetteer, key=lambda g: (float(g["Latitude"]) - lat) ** 2 + (float(g["Longitude"]) - lon) ** 2)
        return entry, location.get("Latitude"), location.get("Longitude")
    address = request.find("{%s}Address" % GEO)
    given = {k: address.get(k, "").strip().lower() for k in ADDRESS if address.get(k, "").strip()}
    for entry in gazetteer if given else []:
        if all(entry[k].lower() == v for k, v in given.items()):
            return entry, entry["Latitude"], entry["Longitude"]
    return None


def geocode(body, gazetteer):
    root = ET.fromstring(body)
    succeeded, failed = [], []
    for entity in root.iter("{%s}GeocodeEntity" % GEO):
        request = entity[0]
        request_xml = ET.tostring(request, encoding="unicode")
        found = place(request, gazetteer)
        if found is None:
            response = "<GeocodeResponse />"
            failed.append('<GeocodeEntity Id=%s>%s</GeocodeEntity>' % (quoteattr(entity.get("Id")), request_xml))
        else:
            entry, lat, lon = found
            formatted = "%s, %s, %s %s" % (entry["AddressLine"], entry["Locality"], entry["AdminDistrict"], entry["PostalCode"])
            attrs = "".join(" %s=%s" % (k, quoteattr(entry[k])) for k in ADDRESS)
            response = ('<GeocodeResponse DisplayName=%s EntityType="Address" Confidence="High">'
                        '<Address%s FormattedAddress=%s /><RooftopLocation Latitude="%s" Longitude="%s" />'
                        '</GeocodeResponse>') % (quoteattr(formatted), attrs, quoteattr(formatted), lat, lon)
        succeeded.append('<GeocodeEntity Id=%s>%s%s</GeocodeEntity>' % (quoteattr(entity.get("Id")), request_xml, response))
    placed = len(succeeded) - len(failed)
    return (succeeded if placed else []), failed


def feed(entities):
    return '<?xml version="1.0" encoding="utf-8"?>\n<GeocodeFeed xmlns="%s" Version="2.0">%s</GeocodeFeed>' % (GEO, "".join(entities))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def reply(self, status, body="", content_type="application/xml"):
        data = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def base(self):
        return "http://%s" % self.headers.get("Host", "%s:%d" % self.server.server_address[:2])

    def route(self, method):
        url = urlsplit(self.path)
        query = {k.lower(): v[0] for k, v in parse_qs(url.query).items()}
        body = self.rfile.read(int(self.headers.get("Content-Length", 0) or 0)).decode("utf-8-sig")
        if query.get("key") != self.server.key:
            return self.reply(401, "<Response><StatusCode>401</StatusCode><ErrorDetails><string>Access was denied.</string></ErrorDetails></Response>")
        parts = [unquote(p) for p in url.path.split("/") if p]
        lower = [p.lower() for p in parts]
        with lock:
            if lower[:3] == ["rest", "v1", "data"]:
                return self.data(method, parts[3:])
            if lower[:3] == ["rest", "v1", "dataflows"] and len(parts) > 3:
                return self.dataflow(method, lower[3], parts[4:], query, body)
        self.reply(404, "<Response><StatusCode>404</StatusCode></Response>")

    def data(self, method, parts):
        if method == "GET" and not parts:
            workspaces = "".join(
                '<workspace sds:updated="%s"><atom:title>%s</atom:title>'
                '<collection href=%s><atom:title>%s</atom:title></collection></workspace>'
                % (s["updated"], escape(name), quoteattr("%s/REST/v1/data/%s/%s/%s" % (self.base(), self.server.access_id, name, s["entity"])), escape(s["entity"]))
                for name, s in sorted(sources.items()))
            return self.reply(200, '<?xml version="1.0" encoding="utf-8"?>\n<service xmlns="http://www.w3.org/2007/app" '
                              'xmlns:app="http://www.w3.org/2007/app" xmlns:atom="http://www.w3.org/2005/Atom" '
                              'xmlns:sds="http://schemas.microsoft.com/bing/spatial/2010/11/odata">%s</service>' % workspaces)
        if len(parts) < 2 or parts[0] != self.server.access_id or parts[1] not in sources:
            return self.reply(404, "<Response><StatusCode>404</StatusCode></Response>")
        source = sources[parts[1]]
        if method == "DELETE" and len(parts) == 2:
            del sources[parts[1]]
            return self.reply(202, "")
        if method == "GET" and parts[2:] == ["$metadata"]:
            elements = "".join('<xs:element name="%s" type="xs:%s" />' % (c[0], c[1]) for c in source["columns"])
            key = next(c[0] for c in source["columns"] if c[2])
            return self.reply(200, '<?xml version="1.0" encoding="utf-8"?>\n<xs:schema xmlns:xs="http://www.w3.org/2001/XMLSchema">'
                              '<xs:element name="%s"><xs:complexType><xs:sequence>%s</xs:sequence></xs:complexType>'
                              '<xs:key name="PrimaryKey"><xs:selector xpath="." /><xs:field xpath="%s" /></xs:key></xs:element></xs:schema>'
                              % (source["entity"], elements, key))
        self.reply(404, "<Response><StatusCode>404</StatusCode></Response>")

    def dataflow(self, method, kind, parts, query, body):
        if method == "POST" and not parts:
            job_id = secrets.token_hex(16)
            job = {"kind": kind, "created": now(), "description": query.get("description", kind), "succeeded": [], "failed": []}
            if kind == "loaddatasource":
                input_format = query.get("input", "xml")
                if input_format == "xml":
                    entity, columns, rows = parse_xml(body)
                else:
                    entity, columns, rows = parse_delimited(body, {"csv": ",", "pipe": "|", "tab": "\t"}[input_format])
                sources[query["datasourcename"]] = {"entity": entity, "columns": columns, "rows": rows,
                                                    "updated": now(), "queryKey": query.get("querykey", "")}
                job["count"] = len(rows)
            else:
                job["succeeded"], job["failed"] = geocode(body, self.server.gazetteer)
                job["count"] = len(job["succeeded"]) or len(job["failed"])
            job["completed"] = now()
            jobs[job_id] = job
            return self.reply(201, self.job_xml(job_id, job, 201))
        job = jobs.get(parts[0]) if parts else None
        if job is None or job["kind"] != kind:
            return self.reply(404, "<Response><StatusCode>404</StatusCode></Response>")
        if len(parts) == 1:
            return self.reply(200, self.job_xml(parts[0], job, 200))
        if [p.lower() for p in parts[1:]] == ["output", "succeeded"]:
            return self.reply(200, feed(job["succeeded"]))
        if [p.lower() for p in parts[1:]] == ["output", "failed"]:
            return self.reply(200, feed(job["failed"]))
        self.reply(404, "<Response><StatusCode>404</StatusCode></Response>")

    def job_xml(self, job_id, job, status):
        url = "%s/REST/v1/dataflows/%s/%s" % (self.base(), "Geocode" if job["kind"] == "geocode" else "LoadDataSource", job_id)
        links = '<Link role="self">%s</Link>' % url
        if job["succeeded"]:
            links += '<Link role="output" name="succeeded">%s/output/succeeded</Link>' % url
        if job["failed"]:
            links += '<Link role="output" name="failed">%s/output/failed</Link>' % url
        return ('<?xml version="1.0" encoding="utf-8"?>\n<Response xmlns="%s"><StatusCode>%d</StatusCode><ResourceSets><ResourceSet>'
                '<EstimatedTotal>1</EstimatedTotal><Resources><DataflowJob><Id>%s</Id>%s<Description>%s</Description>'
                '<Status>Completed</Status><CreatedDate>%s</CreatedDate><CompletedDate>%s</CompletedDate>'
                '<TotalEntityCount>%d</TotalEntityCount><ProcessedEntityCount>%d</ProcessedEntityCount>'
                '<FailedEntityCount>%d</FailedEntityCount></DataflowJob></Resources></ResourceSet></ResourceSets></Response>'
                % (REST, status, job_id, links, escape(job["description"]), job["created"], job["completed"],
                   job["count"], job["count"], len(job["failed"])))

    def do_GET(self):
        self.route("GET")

    def do_POST(self):
        self.route("POST")

    def do_DELETE(self):
        self.route("DELETE")

    def log_message(self, format, *args):
        pass


def main():
    parser = argparse.ArgumentParser(description="Stand-in of the spatial data service.")
    parser.add_argument("--port", type=int, default=8099)
    parser.add_argument("--key-file", required=True)
    args = parser.parse_args()
    if not os.path.exists(args.key_file):
        with open(args.key_file, "w") as f:
            f.write(secrets.token_hex(16) + "\n")
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    with open(args.key_file) as f:
        server.key = f.readline().strip()
    server.access_id = server.key[:8]
    server.gazetteer = load_gazetteer()
    print("spatial data stand-in on http://127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
