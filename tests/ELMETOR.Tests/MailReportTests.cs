/*
 * Runs the program with mail notifications on, against a SpatialStandIn and an SMTP process
 * started from stubs/smtp/start.sh on a free port. That process is handed a mail folder beside
 * work, and each file in it is read as one received mail. The constructor waits for the process to
 * start and adds a second recipient to the config. It then writes two inputs, the second with the
 * unplaceable row changed to a placeable one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace ELMETOR.Tests
{
    public class MailReportTests : IDisposable
    {
        private readonly ElmetorProgram program = new ElmetorProgram();
        private readonly SpatialStandIn spatial;
        private readonly Process smtp;
        private readonly string mailFolder;

        public MailReportTests()
        {
            spatial = new SpatialStandIn(program);
            var port = SpatialStandIn.FreePort();
            mailFolder = program.InWork("../mail");
            smtp = Process.Start(new ProcessStartInfo("bash", $"\"{Path.Combine(ElmetorProgram.Root, "stubs", "smtp", "start.sh")}\" {port} \"{mailFolder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Reading one line blocks until the SMTP process has printed its first output, before
            // the config is pointed at its port.
            smtp.StandardOutput.ReadLine();
            // Each search text must match the copied config exactly; a mismatch leaves the setting
            // unchanged without error.
            program.EditConfig("notificationsEnabled=\"false\"", "notificationsEnabled=\"true\"");
            program.EditConfig("smtpPort=\"2525\"", $"smtpPort=\"{port}\"");
            program.EditConfig("<add email=\"admin@localhost\" />", "<add email=\"admin@localhost\" /><add email=\"ops@localhost\" />");
            program.Write("shops.csv", RemoteCommandsTests.Shops);
            program.Write("placed.csv", RemoteCommandsTests.Shops.Replace("9 Nope Ln,Atlantis", "5 Market Sq,Riverton"));
        }

        public void Dispose()
        {
            smtp.Kill();
            smtp.WaitForExit();
            spatial.Dispose();
            program.Dispose();
        }

        /// <summary>
        /// Sorts numerically by the part after the first hyphen in each file name, so a name ending
        /// -10 follows one ending -2 instead of coming before it.
        /// </summary>
        private string[] Mails() =>
            Directory.GetFiles(mailFolder).OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f).Split('-')[1])).Select(File.ReadAllText).ToArray();

        [Fact]
        public void UploadAndGeocodeEachMailTheirOwnRunToEveryRecipient()
        {
            program.Run("/upload=placed.csv", "/name=Shops", "/entity=Store");
            program.Run("/geocode=placed.csv", "/mode=all", "/outfile=out.csv");
            // /list must send no mail, since exactly two are expected.
            program.Run("/list");

            var mails = Mails();
            Assert.Equal(2, mails.Length);
            Assert.All(mails, m => Assert.Contains("To-Envelope: admin@localhost, ops@localhost\r\n", m));
            Assert.All(mails, m => Assert.Contains("Subject: ELMETOR: Success", m));
            Assert.Contains("COMMAND LINE: /upload=placed.csv /name=Shops /entity=Store", mails[0]);
            Assert.Contains("Upload: Starting upload for data source: Shops", mails[0]);
            Assert.Contains("COMMAND LINE: /geocode=placed.csv /mode=all /outfile=out.csv", mails[1]);
            Assert.Contains("Geocoding: Creating geocoding job", mails[1]);
            Assert.DoesNotContain("Starting upload", mails[1]);
        }

        [Fact]
        public void SubjectFollowsTheExitStatus()
        {
            program.Run("/geocode=shops.csv", "/mode=all", "/outfile=out.csv");
            program.Run("/toXML=shops.csv");
            program.Run("/upload=shops.xml", "/name=Shops", "/entity=Store", "/toPipe");
            // Only the geocode and XML upload runs mail: the /toXML run sends none, and the last
            // upload runs with notifications off.
            program.EditConfig("notificationsEnabled=\"true\"", "notificationsEnabled=\"false\"");
            program.Run("/upload=shops.csv", "/name=Shops", "/entity=Store");

            var mails = Mails();
            Assert.Equal(2, mails.Length);
            Assert.Contains("Subject: ELMETOR: Warning Geocoding has not been successful for all entities.", mails[0]);
            // Mail lines end in CRLF, and the details line carries 3, the id of the unplaced row.
            Assert.Contains("DETAILS: \r\n3\r\n", mails[0]);
            Assert.Contains("Subject: ELMETOR: Error /toPipe and /toTab are not allowed for XML files.", mails[1]);
        }
    }
}
