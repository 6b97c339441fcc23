# Stand-in for the catalogue and update server (stubs/), started by iniciar.sh: serves a folder
# over HTTPS as it is at each request, and first writes the short audio files that the
# stand-in's stations point at (audio/*.wav), so that no audio is committed.
import functools
import http.server
import math
import os
import ssl
import struct
import sys
import wave

carpeta, certificado, clave = sys.argv[1:4]

os.makedirs(os.path.join(carpeta, "audio"), exist_ok=True)
for nombre, frecuencia in (("tono-a", 440), ("tono-b", 554), ("tono-c", 659), ("tono-d", 784), ("tono-e", 880)):
    with wave.open(os.path.join(carpeta, "audio", nombre + ".wav"), "wb") as salida:
        salida.setnchannels(1)
        salida.setsampwidth(1)
        salida.setframerate(8000)
        muestras = bytes(128 + int(60 * math.sin(2 * math.pi * frecuencia * i / 8000)) for i in range(8000 * 60))
        salida.writeframes(muestras)

contexto = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
contexto.load_cert_chain(certificado, clave)
manejador = functools.partial(http.server.SimpleHTTPRequestHandler, directory=carpeta)
servidor = http.server.ThreadingHTTPServer(("127.0.0.1", 443), manejador)
servidor.socket = contexto.wrap_socket(servidor.socket, server_side=True)
servidor.serve_forever()
