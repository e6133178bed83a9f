/*
 * Runs the service exe under mono-service against a SpatialStandIn and checks its folder watching.
 * Files moved into input are geocoded and written with a timestamp suffix to a geocoded folder
 * beside work. They are then moved to input/success or input/failed. The constructor treats the
 * creation of input/failed as the sign that setup is done, then waits half a second more.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ELMETOR.Tests
{
    /// <summary>
    /// ELMETOR.Service.exe run as a service under mono-service, from a working folder of its own
    /// (the application base there, so the key file goes there too).
    /// </summary>
    public class ServiceTests : IDisposable
    {
        private readonly ElmetorProgram program = new ElmetorProgram("ELMETOR.Service");
        private readonly SpatialStandIn standIn;
        private readonly Process service;

        public ServiceTests()
        {
            standIn = new SpatialStandIn(program);
            File.Copy(Path.Combine(program.BinFolder, "bingkey.txt"), program.InWork("bingkey.txt"));
            // --no-daemon keeps the service in this child process so it can be signalled and
            // awaited; -l puts its lock file in work.
            var info = new ProcessStartInfo("mono-service", $"--no-daemon \"-l:{program.InWork("service.lock")}\" \"{Path.Combine(program.BinFolder, "ELMETOR.Service.exe")}\"")
            {
                WorkingDirectory = program.WorkFolder,
                UseShellExecute = false
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            service = Process.Start(info);
            WaitFor(() => Directory.Exists(program.InWork("input/failed")));
            Thread.Sleep(500);
        }

        public void Dispose()
        {
            if (!service.HasExited)
            {
                service.Kill();
            }
            standIn.Dispose();
            program.Dispose();
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 300 times at 100 ms, about 30 seconds, then asserts the condition, so a
            // timeout fails the test.
            for (var i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition());
        }

        private string[] Files(string folder) => Directory.GetFiles(program.InWork(folder)).Select(Path.GetFileName).ToArray();

        /// <summary>
        /// The file is written in work and then moved, so it appears in input already complete.
        /// </summary>
        private void Drop(string name)
        {
            program.Write(name, RemoteCommandsTests.Shops);
            File.Move(program.InWork(name), program.InWork("input/" + name));
        }

        [Fact]
        public void FilesDroppedTogetherAreGeocodedAndMovedToSuccessUntilTheServiceStops()
        {
            program.Write("b.csv", RemoteCommandsTests.Shops);
            Drop("shops.csv");
            File.Move(program.InWork("b.csv"), program.InWork("input/b.csv"));
            WaitFor(() => Files("input/success").Length == 2);
            var geocoded = Directory.GetFiles(program.InWork("../geocoded")).OrderBy(f => f).ToArray();
            Assert.Equal(2, geocoded.Length);
            // Sorted names put b before shops; the 14 digits are the timestamp suffix.
            Assert.Matches(@"b_\d{14}\.csv$", geocoded[0]);
            Assert.Matches(@"shops_\d{14}\.csv$", geocoded[1]);
            Assert.All(geocoded, file => Assert.Contains("1,\"Shop, One\",1 Main St,Springfield,39.80172,-89.64371", File.ReadAllText(file)));

            // After SIGTERM the service must exit within 20 seconds and must have removed
            // work/temp.
            Process.Start("kill", "-TERM " + service.Id).WaitForExit();
            Assert.True(service.WaitForExit(20000));
            Assert.False(Directory.Exists(program.InWork("temp")));
        }

        [Fact]
        public void PathWithASpaceStaysOneArgumentAndOneThatCannotBeParsedGoesToFailed()
        {
            // The space must not split the path, so the geocoded file keeps the full name.
            Drop("my shops.csv");
            WaitFor(() => Files("input/success").Length == 1);
            Assert.StartsWith("my shops_", Files("input/success").Single());
            Assert.Matches(@"my shops_\d{14}\.csv$", Directory.GetFiles(program.InWork("../geocoded")).Single());

            // A name containing an equals sign sends the file to input/failed.
            Drop("shops=1.csv");
            WaitFor(() => Files("input/failed").Length == 1);
            Assert.StartsWith("shops=1_", Files("input/failed").Single());
        }
    }
}
