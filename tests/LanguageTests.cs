using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EInstaller.Languages;
using EInstaller.Utilities;
using Xunit;

namespace Installer.Tests
{
    public class LanguageTests
    {
        public LanguageTests()
        {
            Sandbox.Enter();
            Sandbox.WriteSettings("");
            CyratroSettings.Load();
            Lang.Load("EInstaller.Languages");
        }

        [Fact]
        public void Lang_ParsesKeysAndFallsBackToEnglishThenToTheKey()
        {
            Assert.Equal("Install: Retry", Lang.Parse("~Install: ~Retry"));
            Assert.Equal("The file Sample.exe.zip could not be saved.", Lang.Get("SaveFileFailed", "Sample.exe.zip"));

            // A text that French lacks.
            var Texts = (Dictionary<string, Dictionary<string, string>>)typeof(Lang).GetField("MyTexts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Texts["French"].Remove("Retry");
            CyratroSettings.Language = LanguageNames.French;
            Assert.Equal("Retry", Lang.Get("Retry"));
            Assert.Equal("Unknown", Lang.Get("Unknown"));
        }

        [Fact]
        public void Language_ChangeReachesLangTextAndRaisesOnLanguageChanged()
        {
            LangText Text = new LangText("~Start");
            int Changes = 0;
            VEmpty Changed = () => Changes++;
            CyratroSettings.OnLanguageChanged += Changed;

            Assert.Equal("Start", Text.ToString());
            CyratroSettings.Language = LanguageNames.French;
            CyratroSettings.Language = LanguageNames.French;
            Assert.Equal("Démarrer", Text.ToString());
            Assert.Equal(1, Changes);
            CyratroSettings.OnLanguageChanged -= Changed;
        }

        [Fact]
        public void CyratroSettings_LoadReadsTheUserFileAndDefaultsWithoutIt()
        {
            Sandbox.WriteSettings("Language=\"French\" Location=\"/opt/programs\"");
            CyratroSettings.Load();
            Assert.Equal(LanguageNames.French, CyratroSettings.Language);
            Assert.Equal("/opt/programs", CyratroSettings.GetString("Location", null));

            File.Delete(Sandbox.SettingsFile);
            CyratroSettings.Load();
            Assert.Equal(LanguageNames.English, CyratroSettings.Language);
            Assert.Null(CyratroSettings.GetString("Location", null));
        }
    }
}
