using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PPKStandIn;
using SolsaRio.Configurations;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Enums;
using Xunit;

namespace SolsaRio.Tests
{
    /// <summary>
    /// The library's own serial transport on "COM" + PortNumber against the panel stand-in, joined
    /// by a socat pty pair (COM57 - PANEL57 in the working directory). Mono opens a pty only with
    /// ptyshim.so preloaded (serial.runsettings).
    /// </summary>
    [Collection(PanelCollection.Name)]
    public class SerialLinkTests : IDisposable
    {
        private const int PortNumber = 57;
        private const ushort Serial = 57;
        private const int Timeout = 15000;

        private readonly Process _socat;
        private readonly PanelStandIn _standIn;
        private readonly PPKSettings _settings;
        private readonly PanelEvents _events;

        public SerialLinkTests()
        {
            // Removes links left by an earlier run, so the wait below only sees the ones socat
            // creates.
            File.Delete("COM" + PortNumber);
            File.Delete("PANEL" + PortNumber);
            var socat = new ProcessStartInfo("socat", $"pty,raw,echo=0,link=COM{PortNumber} pty,raw,echo=0,link=PANEL{PortNumber}")
            {
                UseShellExecute = false,
                WorkingDirectory = Directory.GetCurrentDirectory()
            };
            // Keeps the preloaded shim out of the socat process.
            socat.EnvironmentVariables.Remove("LD_PRELOAD");
            _socat = Process.Start(socat);
            // Polls up to 100 × 50 ms = 5 s for both links, and carries on even if they never
            // appear.
            for (var wait = 0; wait < 100 && !(File.Exists("COM" + PortNumber) && File.Exists("PANEL" + PortNumber)); wait++)
                Thread.Sleep(50);

            _standIn = new PanelStandIn(new Panel(PPKType.PPK_M, Serial));
            _standIn.StartSerial(Path.GetFullPath("PANEL" + PortNumber), PPKSettings.DEFAULT_BAUD_RATE);
            // PortNumber 57 makes the library open COM57, the other end of the pair.
            _settings = new PPKSettings(PPKType.PPK_M) { SerialNumber = Serial, ConnectionType = ConnectionKind.RS485, PortNumber = PortNumber };
            _events = new PanelEvents(Serial);
        }

        public void Dispose()
        {
            // Closes the library side while its pty peer still exists.
            _settings.Connection.Disconnect();
            _standIn.Stop();
            _socat.Kill();
            _socat.WaitForExit();
            _events.Dispose();
            File.Delete("COM" + PortNumber);
            File.Delete("PANEL" + PortNumber);
        }

        [Fact]
        public async Task ConnectsAndReadsFile()
        {
            _settings.Connection.Connect();
            // Waits up to 15 s for any Connected event for serial 57.
            var (version, _) = await _events.Next(_events.Connected, _ => true, Timeout);
            var connection = _settings.Connection;

            // BlockingTime 45 must come back as 45 on the read that follows.
            await connection.WriteConfiguration(FileIDS.CommonSettings, new CommonSettings { BlockingTime = 45 });
            var read = await connection.Read.CommonSettings();

            Assert.Contains($"с/н {Serial}", version);
            Assert.True(read.IsSuccessful);
            Assert.Equal(45, read.Result.BlockingTime);
        }
    }
}
