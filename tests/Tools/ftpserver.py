# FTP server for the FTP tests: Debian's pyftpdlib on 127.0.0.1. Each session starts in binary
# type, because Mono's FtpWebRequest asks SIZE without sending TYPE I first, and pyftpdlib refuses
# SIZE in ASCII type. Usage: ftpserver.py PORT ROOT USER PASSWORD
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    def on_login(self, username):
        self._current_type = 'i'


Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user(sys.argv[3], sys.argv[4], sys.argv[2], perm='elradfmw')
FTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
