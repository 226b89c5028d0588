"""aiosmtpd handler for the e-mail tests: each received message is stored as a .eml file in the
folder given after the class on the command line, e.g.
python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c smtp_store.Store /tmp/mails"""
import os
import uuid


class Store:
    def __init__(self, folder):
        self.folder = folder

    @classmethod
    def from_cli(cls, parser, folder):
        return cls(folder)

    async def handle_DATA(self, server, session, envelope):
        path = os.path.join(self.folder, uuid.uuid4().hex)
        with open(path + ".tmp", "wb") as f:
            f.write(envelope.original_content or envelope.content)
        os.replace(path + ".tmp", path + ".eml")
        return "250 OK"
