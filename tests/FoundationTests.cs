using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Modulus;
using Modulus96.Instrument;
using Modulus96.LLC.Client;
using Xunit;

public class FoundationTests
{
    private static string NewFolder(string name)
    {
        string dir = Path.Combine(Path.GetTempPath(), "foundation-" + name + "-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void SettingsReadBackAsTheProgramCastsThem()
    {
        string configDir = NewFolder("config");
        ConfigSettings.ConfigPath = configDir;
        ConfigSettings.Application.Load();
        // App.cs:137 stores the locale as an int, Form1 a bool, ServiceTabPanel the port name
        ConfigSettings.Application.SetValue(AppConstants.LocaleSettingsNode, AppConstants.SelectedLocaleNode, 3082);
        ConfigSettings.Application.SetValue("UserInterface", "ShowMouseCursor", true);
        ConfigSettings.Application.SetValue("Communications", "SerialPort", "None");
        ConfigSettings.Application.Save();
        Assert.True(File.Exists(Path.Combine(configDir, "ConfigSettings.xml")));

        ConfigSettings.Application.Load();
        // App.cs:98 reads the locale back as a string, App.cs:155 an int that was never saved
        Assert.Equal(3082, int.Parse((string)ConfigSettings.Application.GetValue(AppConstants.LocaleSettingsNode, AppConstants.SelectedLocaleNode, "")));
        Assert.True(RegionalSettings.IsLocaleSupported(3082));
        Assert.Equal(120, (int)ConfigSettings.Application.GetValue("UserInterface", "sleepIntervalMinutes", 120));
        Assert.True((bool)ConfigSettings.Application.GetValue("UserInterface", "ShowMouseCursor", false));
        Assert.Equal("None", (string)ConfigSettings.Application.GetValue("Communications", "SerialPort", "COM1"));

        // A folder named in the settings plays the USB stick, and its flash settings switch on the
        // service mode (ServiceTabPanel.cs:75-76)
        string stick = NewFolder("stick");
        ConfigSettings.Application.SetValue("UserInterface", "FlashDrive", stick);
        Assert.True(FlashDrive.Detected);
        FlashSettings.Advanced.Load();
        Assert.False((bool)FlashSettings.Advanced.GetValue("Advanced", "Enabled", false));
        FlashSettings.Advanced.SetValue("Advanced", "Enabled", true);
        FlashSettings.Advanced.Save();
        FlashSettings.Advanced.Load();
        Assert.True((bool)FlashSettings.Advanced.GetValue("Advanced", "Enabled", false));
        Assert.True(File.Exists(Path.Combine(stick, "FlashSettings.xml")));
        Directory.Delete(stick, true);
        Assert.False(FlashDrive.Detected);
        ConfigSettings.Application.Load();
    }
}
