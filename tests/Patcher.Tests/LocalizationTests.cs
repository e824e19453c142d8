/*
 * Checks that Localization.T formats arguments into the selected language's text and returns the
 * key itself when no text exists.
 */
using Xunit;

namespace Patcher.Tests
{
    /// <summary>
    /// UserData/ixdedexer_language.txt beside the test assembly selects German.
    /// </summary>
    public class LocalizationTests
    {
        [Fact]
        public void TGivesCurrentLanguageTextWithArguments()
        {
            Assert.Equal("de", Localization.CurrentLanguage.Code);
            Assert.Equal("Fertig", Localization.T("Done"));
            Assert.Equal("Gesamt: 3 von 7 Dateien", Localization.T("TotalFormat", 3, 7));
        }

        [Fact]
        public void TFallsBackToTheKey()
        {
            Assert.Equal("NoSuchKey", Localization.T("NoSuchKey"));
        }
    }
}
