// STAND-IN SMTP server for ELMETOR's mail reports, not a real mail server: the smtp-server package
// takes the login (any account), STARTTLS (TLS 1.0 allowed, as Mono's SmtpClient offers only that)
// and the message, and each message received is kept as <time>-<n>.eml in the given folder, its
// envelope recipients in the first line.
//   node stubs/smtp/server.js <port> <mail folder> <cert.pem> <key.pem>
const fs = require("fs");
const path = require("path");
const { SMTPServer } = require("smtp-server");

const [port, folder, cert, key] = process.argv.slice(2);
fs.mkdirSync(folder, { recursive: true });
let count = 0;

const server = new SMTPServer({
  cert: fs.readFileSync(cert),
  key: fs.readFileSync(key),
  minVersion: "TLSv1",
  ciphers: "DEFAULT@SECLEVEL=0",
  authMethods: ["PLAIN", "LOGIN"],
  onAuth(auth, session, callback) {
    callback(null, { user: auth.username });
  },
  onData(stream, session, callback) {
    const chunks = [];
    stream.on("data", (chunk) => chunks.push(chunk));
    stream.on("end", () => {
      const to = "To-Envelope: " + session.envelope.rcptTo.map((r) => r.address).join(", ") + "\r\n";
      const file = path.join(folder, Date.now() + "-" + ++count + ".eml");
      fs.writeFileSync(file, to + Buffer.concat(chunks).toString("utf8"));
      callback();
    });
  },
});
server.listen(Number(port), "127.0.0.1", () => console.log("smtp stand-in on 127.0.0.1:" + port));
