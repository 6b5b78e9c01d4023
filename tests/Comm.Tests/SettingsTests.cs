/*
 * Checks that EECPSettings survives XML serialization through Tools.Xml.Serialization: a field of
 * each kind is set, including the enums, the serial and TCP connection data and the web
 * synchronisation options, and each must read back equal. The plain-text PasswordValue must not
 * appear in the XML; only the encoded Password value does, and it must decode back to the same
 * text when read.
 */
using System.Globalization;
using Comm;
using Tools.Xml.Serialization;
using Xunit;

namespace Comm.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            // sk-SK is set for this thread and for new threads, so the round trip runs under a
            // culture with a decimal comma.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("sk-SK");
        }

        [Fact]
        public void SavedSettingsReadBackKeepValuesAndEncodedPassword()
        {
            EECPSettings settings = new EECPSettings();
            settings.ConnectionType = CommunicationType.SerialPort;
            settings.ComPort = 4;
            settings.BaudRate = 9600;
            settings.IpAddress = "127.0.0.1";
            settings.IpPort = 21300;
            // A password with diacritics and a space, so decoding must keep both.
            settings.PasswordValue = "tajné heslo";
            settings.ApplicationType = ApplicationType.Order;
            settings.WebSynchronization = true;
            settings.WebSynchronizationPort = 8080;
            settings.MasterCard2 = "00A1B2";
            settings.FreeUserId = 17;
            settings.ExtBixolonEconomicalModeTime = "22:30";
            settings.FunctionR2 = FunctionReaderExternReader.Off;

            string xml = Serialization.SerializeToStr(settings, typeof(EECPSettings));
            Assert.DoesNotContain("tajné heslo", xml);
            // The XML holds the encoded form, exactly as the Password property returns it.
            Assert.Contains("<Password>" + settings.Password + "</Password>", xml);

            EECPSettings read = (EECPSettings)Serialization.DeserializeFromString(xml, typeof(EECPSettings));
            // Reading the encoded Password restores the plain PasswordValue.
            Assert.Equal("tajné heslo", read.PasswordValue);
            Assert.Equal(CommunicationType.SerialPort, read.ConnectionType);
            Assert.Equal(4, read.ComPort);
            Assert.Equal(9600, read.BaudRate);
            Assert.Equal("127.0.0.1", read.IpAddress);
            Assert.Equal(21300, read.IpPort);
            Assert.Equal(ApplicationType.Order, read.ApplicationType);
            Assert.True(read.WebSynchronization);
            Assert.Equal(8080, read.WebSynchronizationPort);
            Assert.Equal("00A1B2", read.MasterCard2);
            Assert.Equal(17, read.FreeUserId);
            Assert.Equal("22:30", read.ExtBixolonEconomicalModeTime);
            Assert.Equal(FunctionReaderExternReader.Off, read.FunctionR2);
        }
    }
}
