/*
 * Checks how ConfigUtility reads a shared appSettings file in the install's Configuration folder,
 * how it builds licensing URLs, and how the Bing road preferences are read from HKLM under
 * RegistryPath. The constructor keeps any existing file text and writes a known set of keys.
 * Dispose puts that text back, or deletes the file if there was none, and removes the registry
 * values the road test sets. Both the file and HKLM are shared by the whole machine, and writing
 * under HKLM needs administrator rights.
 */
using System;
using System.ComponentModel;
using System.IO;
using LordeVan.Utilities.Mapping;
using Microsoft.Win32;
using Xunit;

namespace LordeVan.Utilities.Tests
{
    public sealed class SettingsTests : IDisposable
    {
        private const string RegistryPath = "SOFTWARE\\Connexion Technology";
        private readonly string _file = Path.Combine(ConfigUtility.getMainInstallPath("Configuration"), "JaldeTor.appSettings.config");
        private readonly string _saved;

        public SettingsTests()
        {
            // Null records that no file existed, so Dispose deletes the file instead of restoring
            // it.
            _saved = File.Exists(_file) ? File.ReadAllText(_file) : null;
            // Each Test key covers one case: plain text, a valid flag, an unparseable flag, a
            // number at the range's top, one just over it, and a non-number.
            File.WriteAllText(_file,
                "<configuration><appSettings>" +
                "<add key=\"TestText\" value=\"hello\" /><add key=\"TestFlag\" value=\"true\" /><add key=\"TestBadFlag\" value=\"yes\" />" +
                "<add key=\"TestNumber\" value=\"120\" /><add key=\"TestTooBig\" value=\"121\" /><add key=\"TestNotANumber\" value=\"many\" />" +
                "<add key=\"MaxAllowedStopsForOptimization\" value=\"10\" /><add key=\"MaxAllowedOrdersForOptimization\" value=\"300\" />" +
                "<add key=\"nextstopLicensingDomain\" value=\"licensing.test\" />" +
                "</appSettings></configuration>");
        }

        public void Dispose()
        {
            if (_saved == null)
            {
                File.Delete(_file);
            }
            else
            {
                File.WriteAllText(_file, _saved);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryPath))
            {
                foreach (string name in new[] { "BingMPUsePreferredRoads", "BingMPFerries", "BingMPHighways", "BingMPMajorRoads", "BingMPTollRoads", "BingAvoidHighways", "BingAvoidTolls", "BingMinimizeTolls" })
                {
                    // Passing false means a missing value raises no error, so cleanup also works
                    // after tests that never set it.
                    key.DeleteValue(name, false);
                }
            }
        }

        [Fact]
        public void SettingsComeFromTheSharedFileWithinTheirRange()
        {
            // Install paths sit under CommonApplicationData, then "Alrora", then the folder name
            // passed in.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Alrora", "Logs"), ConfigUtility.getMainInstallPath("Logs"));
            Assert.Equal("hello", ConfigUtility.getConfigSetting("TestText", "default"));
            Assert.Equal("default", ConfigUtility.getConfigSetting("Missing", "default"));
            // A null default gives an empty string, not null.
            Assert.Equal(string.Empty, ConfigUtility.getConfigSetting("Missing", null));
            Assert.True(ConfigUtility.getConfigSetting("TestFlag", false));
            Assert.True(ConfigUtility.getConfigSetting("TestBadFlag", true));
            // 120 sits on the upper bound and is kept, so the range includes its ends. 121 and
            // "many" fall back to the default 7.
            Assert.Equal(120, ConfigUtility.getConfigSetting("TestNumber", 7, Tuple.Create(0, 120)));
            Assert.Equal(7, ConfigUtility.getConfigSetting("TestTooBig", 7, Tuple.Create(0, 120)));
            Assert.Equal(7, ConfigUtility.getConfigSetting("TestNotANumber", 7, Tuple.Create(0, 120)));
            Assert.Equal(10, ConfigUtility.GetMaxAllowedStopsForOptimization());
            // The file holds 300, yet 40 is returned.
            Assert.Equal(40, ConfigUtility.GetMaxAllowedOrdersForOptimization());
        }

        [Fact]
        public void LicensingUrlsJoinDomainServiceAndPath()
        {
            // The URL is https, the nextstopLicensingDomain host, the service path, then a path
            // chosen by PATHTYPE. For WebService that last path repeats the service path.
            Assert.Equal("https://licensing.test/NextstopLicensing/NextstopLicensing.svc/NextstopLicensing/NextstopLicensing.svc",
                ConfigUtility.GetNextStopLicensingURL(ConfigUtility.PATHTYPE.WebService));
            Assert.Equal("https://licensing.test/NextstopLicensing/NextstopLicensing.svc/Validation/StreetAddress",
                ConfigUtility.GetNextStopLicensingURL(ConfigUtility.PATHTYPE.StreetValidation));
            Assert.EndsWith(".svc/Distance", ConfigUtility.GetNextStopLicensingURL(ConfigUtility.PATHTYPE.Distance));
            Assert.EndsWith(".svc/Customer/Audit", ConfigUtility.GetNextStopLicensingURL(ConfigUtility.PATHTYPE.CustomerLoginAudit));
            Assert.EndsWith(".svc/Audit/ApiUsage", ConfigUtility.GetNextStopLicensingURL(ConfigUtility.PATHTYPE.ApiUsageAudit));
            Assert.EndsWith(".svc/Audit/ImportUsage", ConfigUtility.GetNextStopLicensingURL(ConfigUtility.PATHTYPE.ImportUsageAudit));
            // A value outside PATHTYPE throws InvalidEnumArgumentException.
            Assert.Throws<InvalidEnumArgumentException>(() => ConfigUtility.GetNextStopLicensingURL((ConfigUtility.PATHTYPE)99));
            // Slashes around each segment merge, so exactly one separates each part.
            Assert.Equal("http://host.example/a/b/c", new Uri("http://host.example/").AppendURI("/a/", "b", "/c"));
        }

        [Fact]
        public void RoadPreferencesComeFromTheRegistry()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryPath))
            {
                // Strings are trimmed before parsing, as " True " here and " 1 " below show.
                key.SetValue("BingMPUsePreferredRoads", " True ");
                key.SetValue("BingMPFerries", "0.25");
                key.SetValue("BingMPHighways", "1.5");
                key.SetValue("BingMPMajorRoads", "often");
                key.SetValue("BingMPTollRoads", "0");
                key.SetValue("BingAvoidHighways", "1");
                key.SetValue("BingAvoidTolls", "true");
                key.SetValue("BingMinimizeTolls", " 1 ");
            }

            var roads = new BingMPPreferredRoads();
            Assert.True(roads.UsePreferredRoads);
            // Ferries keeps 0.25 and TollRoads keeps 0. 1.5, "often" and the unset MinorRoads each
            // become 0.5.
            Assert.Equal(new[] { 0.25, 0.5, 0.5, 0.5, 0 }, new[] { roads.Ferries, roads.Highways, roads.MajorRoads, roads.MinorRoads, roads.TollRoads });
            // BingAvoidTolls "true" adds nothing; only "1" turns an avoid flag on.
            Assert.Equal("&avoid=highways,minimizeTolls", BingRoadPreferences.GetAvoidSettingsFromRegistry());

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryPath))
            {
                key.SetValue("BingMPUsePreferredRoads", "yes");
                key.DeleteValue("BingAvoidHighways");
                key.DeleteValue("BingMinimizeTolls");
            }
            roads = new BingMPPreferredRoads();
            Assert.False(roads.UsePreferredRoads);
            // With UsePreferredRoads false, Ferries reads 0 even though "0.25" is still stored.
            Assert.Equal(0, roads.Ferries);
            // Nothing is left: both "1" flags are deleted and "true" never counted.
            Assert.Equal("", BingRoadPreferences.GetAvoidSettingsFromRegistry());

            // A flag stored as a number is not read as text.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryPath))
            {
                // SetValue with an int stores a DWORD, not a string.
                key.SetValue("BingAvoidHighways", 1);
                key.SetValue("BingMPFerries", 1);
            }
            Assert.Throws<Exception>(() => BingRoadPreferences.GetAvoidSettingsFromRegistry());
            Assert.Throws<Exception>(() => new BingMPPreferredRoads());
        }
    }
}
