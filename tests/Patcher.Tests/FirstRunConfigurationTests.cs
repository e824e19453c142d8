/*
 * Checks the first-run files of a game folder. Prepare writes a "pending" marker to
 * UserData/zennetec_first_setup.state only when neither that marker nor locale.cfg exists.
 * EnsureLocaleConfig writes a default locale.cfg once and leaves an existing one alone.
 */
using System.IO;
using Xunit;

namespace Patcher.Tests
{
    public class FirstRunConfigurationTests
    {
        private static string StatePath(TempDirectory root)
        {
            return Path.Combine(root.Path, "UserData", "zennetec_first_setup.state");
        }

        [Fact]
        public void PrepareMarksPendingOnlyWithoutStateOrLocale()
        {
            using (var fresh = new TempDirectory())
            using (var configured = new TempDirectory())
            using (var opened = new TempDirectory())
            {
                // The folder starts empty, so Prepare itself has to create UserData before writing
                // the marker.
                FirstRunConfiguration.Prepare(fresh.Path);
                Assert.Equal("pending", File.ReadAllText(StatePath(fresh)));

                File.WriteAllText(configured.File("locale.cfg"), "1252 de");
                FirstRunConfiguration.Prepare(configured.Path);
                // An existing locale.cfg counts as already configured, so no marker is written.
                Assert.False(File.Exists(StatePath(configured)));

                Directory.CreateDirectory(opened.File("UserData"));
                File.WriteAllText(StatePath(opened), "opened");
                FirstRunConfiguration.Prepare(opened.Path);
                // An existing marker is left with its content, whatever that value is.
                Assert.Equal("opened", File.ReadAllText(StatePath(opened)));
            }
        }

        [Fact]
        public void EnsureLocaleConfigWritesDefaultOnceAndKeepsExisting()
        {
            using (var root = new TempDirectory())
            {
                FirstRunConfiguration.EnsureLocaleConfig(root.Path);
                Assert.Equal("1252 en\r\n", File.ReadAllText(root.File("locale.cfg")));

                File.WriteAllText(root.File("locale.cfg"), "1250 pl");
                FirstRunConfiguration.EnsureLocaleConfig(root.Path);
                Assert.Equal("1250 pl", File.ReadAllText(root.File("locale.cfg")));
                // GetFiles lists only top-level files, so this shows that no temporary or extra
                // file stays beside locale.cfg.
                Assert.Single(Directory.GetFiles(root.Path));
            }
        }
    }
}
