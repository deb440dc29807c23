using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class FoundationTests
    {
        [Fact]
        public void SettingsSurviveARestartOfTheStore()
        {
            Setting.ShowTooltip = false;
            Setting.SaveSetting("BatteryBarSolo/Size", new Size(120, 40));
            Setting.SaveSetting("BatteryBarSolo/Location", new Point(7, 9));
            Setting.Font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
            Setting.ToolbarTextDisplay = new List<ToolbarTextDisplayState> { ToolbarTextDisplayState.DischargeRate, ToolbarTextDisplayState.None };
            Setting.Save();
            Setting.ShowTooltip = true;

            Setting.Load();

            Assert.False(Setting.ShowTooltip);
            Assert.Equal(new Size(120, 40), Setting.GetSetting("BatteryBarSolo/Size", Size.Empty));
            Assert.Equal(new Point(7, 9), Setting.GetSetting("BatteryBarSolo/Location", Point.Empty));
            Assert.Equal(11f, Setting.Font.Size);
            Assert.True(Setting.Font.Bold);
            Assert.Equal(new[] { ToolbarTextDisplayState.DischargeRate, ToolbarTextDisplayState.None }, Setting.ToolbarTextDisplay.ToArray());
        }

        [Fact]
        public void ResettingPreferencesKeepsTheLicenceAndUnsavedValues()
        {
            Setting.License = "stored licence";
            Setting.ShowTooltip = false;
            Setting.ToolbarTextDisplayOnStartup = ToolbarTextDisplayState.DischargeRate;

            Setting.RemoveProSettings();

            Assert.True(Setting.ShowTooltip);
            Assert.Equal("stored licence", Setting.License);
            Assert.Equal(ToolbarTextDisplayState.DischargeRate, Setting.ToolbarTextDisplayOnStartup);
            Setting.License = null;
        }

        [Fact]
        public void TranslationFileIsOfferedAndApplied()
        {
            string file = Path.Combine(Translate.GetTranslationsPath(), "de-DE.xml");
            Assert.Equal("Plugged in", Translate.BatteryBar_OnAC);
            File.WriteAllText(file, "<Localization Language=\"de-DE\"><Translation en=\"BatteryBar_OnAC\">Netzbetrieb</Translation></Localization>");
            try
            {
                Translate.LoadTranslations();
                Assert.Contains(new CultureInfo("de-DE"), Translate.AvailableTranslations);

                Translate.SetActiveTranslation(new CultureInfo("de-DE"));

                Assert.Equal("Netzbetrieb", Translate.BatteryBar_OnAC);
                Assert.Equal("de-DE", Translate.GetCurrentTranslation().Name);
            }
            finally
            {
                File.Delete(file);
                Translate.LoadTranslations();
                Translate.SetActiveTranslation(new CultureInfo("en-US"));
            }
            Assert.Equal("Plugged in", Translate.BatteryBar_OnAC);
        }

        [Fact]
        public void LogLinesReachTheFileOnlyWhileLoggingIsOn()
        {
            Setting.EnableDebugLogging = true;
            DebugLog.Log(DebugLog.LogLevel.Info, "line while on");
            DebugLog.Flush();
            Setting.EnableDebugLogging = false;
            DebugLog.Log(DebugLog.LogLevel.Info, "line while off");
            DebugLog.Flush();

            string log = File.ReadAllText(DebugLog.GetLogFile());
            Assert.Contains("line while on", log);
            Assert.DoesNotContain("line while off", log);
        }
    }
}
