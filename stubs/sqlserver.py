# Stand-in for the SQL Server that DataBase connects to: speaks just enough TDS for Mono's SqlClient
# (pre-login, login, sp_executesql with NVARCHAR parameters) and hands each query to one in-memory
# SQLite database, loaded from the .sql files named on the command line. Listens on 127.0.0.1, port PORT (else 1401).
import os, socketserver, sqlite3, struct, sys

db = sqlite3.connect(':memory:', check_same_thread=False)
for f in sys.argv[1:]:
    db.executescript(open(f, encoding='utf-8').read())
COLLATION = b'\x09\x04\xd0\x00\x34'

def bvarchar(s):
    return bytes([len(s)]) + s.encode('utf-16-le')

def nvarchar(v):
    return b'\xff\xff' if v is None else struct.pack('<H', len(v) * 2) + v.encode('utf-16-le')

def done(status=0, cmd=0, rows=0):
    return b'\xfd' + struct.pack('<HHQ', status, cmd, rows)

def prelogin(p):  # version zeros, encryption not supported
    return b'\x00\x00\x0b\x00\x06\x01\x00\x11\x00\x01\xff' + bytes(6) + b'\x02'

def login(p):
    ack = b'\x01\x74\x00\x00\x04' + bvarchar('sqlite') + bytes(4)
    return b'\xe3\x08\x00\x07\x05' + COLLATION + b'\x00\xad' + struct.pack('<H', len(ack)) + ack + done()

def rpc(p):  # sp_executesql: statement, declarations, then the values
    i, values = struct.unpack('<I', p[:4])[0] + 6, []
    while i < len(p):
        name, i = p[i + 1:i + 1 + p[i] * 2].decode('utf-16-le'), i + 10 + p[i] * 2
        size = struct.unpack('<H', p[i:i + 2])[0]
        values.append((name[1:], None if size == 0xffff else p[i + 2:i + 2 + size].decode('utf-16-le')))
        i += 2 + size % 0xffff
    cursor = db.execute(values[0][1], dict(values[2:]))
    rows = cursor.fetchall()
    reply = b'\x81' + struct.pack('<H', len(cursor.description)) + b''.join(
        b'\x00\x00\x00\x00\x01\x00\xe7\x40\x1f' + COLLATION + bvarchar(c[0]) for c in cursor.description)
    for row in rows:
        reply += b'\xd1' + b''.join(nvarchar(None if v is None else str(v)) for v in row)
    return reply + done(0x10, 0xc1, len(rows))

class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            payload, status = b'', 0
            while not status & 1:
                head = self.rfile.read(8)
                if len(head) < 8:
                    return
                kind, status, length = struct.unpack('>BBH4x', head)
                payload += self.rfile.read(length - 8)
            reply = {0x12: prelogin, 0x10: login, 0x03: rpc}[kind](payload)
            self.wfile.write(struct.pack('>BBH4x', 4, 1, len(reply) + 8) + reply)

socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', int(os.environ.get('PORT', 1401))), Handler).serve_forever()
