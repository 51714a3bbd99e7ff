# FTP server for the FTP tests: Debian's pyftpdlib on 127.0.0.1. Each session starts in binary
# type, because Mono's FtpWebRequest asks SIZE without sending TYPE I first, and pyftpdlib refuses
# SIZE in ASCII type. A download of a file whose name starts with "cut" breaks off after its
# first 8 bytes, as a dropped connection does. Usage: ftpserver.py PORT ROOT USER PASSWORD
import os
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class CutFile(object):
    def __init__(self, f):
        self.f, self.name, self.closed = f, f.name, False

    def read(self, size):
        if self.f.tell() >= 8:
            raise IOError('connection lost')
        return self.f.read(8)

    def close(self):
        self.f.close()
        self.closed = True


class FS(AbstractedFS):
    def open(self, filename, mode):
        f = AbstractedFS.open(self, filename, mode)
        return CutFile(f) if 'r' in mode and os.path.basename(filename).startswith('cut') else f


class Handler(FTPHandler):
    def on_login(self, username):
        self._current_type = 'i'


Handler.abstracted_fs = FS
Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user(sys.argv[3], sys.argv[4], sys.argv[2], perm='elradfmw')
FTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
