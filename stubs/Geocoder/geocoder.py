#!/usr/bin/env python3
"""Stand-in for the online reverse geocoders that DaldaRen.Tools' GeoDecode asks (the Tianditu
JSON geocoder and the Baidu reverse geocoder's XML reply). It listens on 127.0.0.1 as an HTTP proxy,
so the code's own URLs reach it unchanged, and builds each reply from the longitude and latitude in
the request. No world data stands behind it: the address is the point itself, named by hemisphere.

Usage: geocoder.py PORT
"""
import json
import re
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape


def address(lon, lat):
    return '%.4f°%s %.4f°%s' % (abs(lat), 'N' if lat >= 0 else 'S', abs(lon), 'E' if lon >= 0 else 'W')


def tianditu(query):
    post = query['postStr'][0]
    lon = float(re.search(r"'lon'\s*:\s*(-?[\d.]+(?:[eE][-+]?\d+)?)", post).group(1))
    lat = float(re.search(r"'lat'\s*:\s*(-?[\d.]+(?:[eE][-+]?\d+)?)", post).group(1))
    text = address(lon, lat)
    reply = {'result': {'formatted_address': text, 'location': {'lon': lon, 'lat': lat},
                        'addressComponent': {'address': text}},
             'msg': 'ok', 'status': '0'}
    return 'application/json', json.dumps(reply, ensure_ascii=False)


def baidu(query):
    lat, lon = (float(v) for v in query['location'][0].split(','))
    text = escape(address(lon, lat))
    return 'text/xml', ('<?xml version="1.0" encoding="utf-8"?><GeocoderSearchResponse><status>0</status>'
                        '<result><location><lng>%s</lng><lat>%s</lat></location>'
                        '<formatted_address>%s</formatted_address></result></GeocoderSearchResponse>'
                        % (lon, lat, text))


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = parse_qs(url.query)
        try:
            kind, body = tianditu(query) if 'postStr' in query else baidu(query)
        except (KeyError, ValueError, AttributeError):
            self.send_error(400)
            return
        data = body.encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', kind + '; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == '__main__':
    HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
