/*
 * Runs the launcher scene against the local version server. The files placed in ServerData
 * (announce.txt, maintain.txt, min_version.txt, patches/patch_N.7z) decide what the launcher does.
 * Each test checks the UI texts under Canvas, the installed patch version, or whether play reaches
 * SceneLogin. InLogin serves as the end condition for Until, and Frames followed by a false
 * InLogin shows that the launcher is still waiting at a prompt.
 */
using System.IO;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

public class LauncherTests
{
    static bool InLogin()
    {
        return SceneManager.GetActiveScene().name == "SceneLogin";
    }

    [Fact]
    public void NewestShowsPackageVersionUnpacksInstallerAssetsAndOpensLogin()
    {
        Reset();
        // The package holds version 4 and an installer archive, and no patch is served. The
        // expected result is a shown version of 1.0.4 and the archive's files unpacked into the
        // persistent patches folder.
        Write(Package, "Resources/version.txt", "4");
        Directory.CreateDirectory(Path.Combine(Package, "assets"));
        File.Copy(Data("files.7z"), Path.Combine(Package, "assets/assets.7z"));
        var ui = Launch();
        Until(InLogin);
        Assert.Equal("1.0.4", ui.Text("txtVersion"));
        Assert.Equal("beta", File.ReadAllText(Path.Combine(Persist, "patches/sub/b.txt")));
    }

    [Fact]
    public void AnnouncementWaitsForItsButton()
    {
        Reset();
        // The entities are written as &lt and &gt without semicolons; the test expects them shown
        // decoded as tags.
        Write(ServerData, "announce.txt", "&ltb&gtWelcome&lt/b&gt");
        var ui = Launch();
        Until(() => ui.Text("goAnnounce/txtAnnounce") != "");
        Assert.Equal("<b>Welcome</b>", ui.Text("goAnnounce/txtAnnounce"));
        // Five frames pass without a click and play is still not in SceneLogin, so the launcher
        // holds until the button is pressed.
        Frames(5);
        Assert.False(InLogin());
        ui.Click("goAnnounce/btnOk");
        Until(InLogin);
    }

    [Fact]
    public void PatchIsDownloadedUnpackedAndItsMainLuaRuns()
    {
        Reset();
        Write(Persist, "patches/version.txt", "2");
        // The installed version is 2. The server holds one patch at that version and one above it,
        // and the test expects version 3 installed at the end.
        File.Copy(Data("patch.7z"), Path.Combine(ServerData, "patches/patch_3.7z"));
        File.Copy(Data("patch.7z"), Path.Combine(ServerData, "patches/patch_2.7z"));
        var ui = Launch();
        Until(() => ui["goDialog"].activeSelf);
        // The dialog states the download size in K; the small test archive shows as 0K.
        Assert.Contains("total size is <color=green>0K</color>", ui.Text("goDialog/txtContent"));
        ui.Click("goDialog/btnOk");
        Until(InLogin);
        Assert.Equal("1.0.3", ui.Text("txtVersion"));
        Assert.Equal(3, GameVersion.GetInstalledPatchVersion());
        Until(() => LuaScriptMgr.Instance.DoString("return PatchLoaded")[0] is true);
    }

    [Fact]
    public void BrokenPatchPromptsRetryAndIsLogged()
    {
        Reset();
        // The file is plain text, not an archive. The expected outcome is a logged decompression
        // error with code -1, and an installed version that stays 0.
        Write(ServerData, "patches/patch_1.7z", "no archive");
        var ui = Launch();
        Until(() => ui["goDialog"].activeSelf);
        ui.Click("goDialog/btnOk");
        // "(1/1)" is the first patch of one.
        Until(() => ui.Text("goDialog/txtContent").StartsWith("Failed to decompress package(1/1)"));
        Assert.Contains("failed to decompress. ret -1", File.ReadAllText(Path.Combine(Persist, "log.txt")));
        Assert.Equal(0, GameVersion.GetInstalledPatchVersion());
    }

    [Fact]
    public void MaintenanceAndTooOldVersionStopAtAPrompt()
    {
        Reset();
        Write(ServerData, "maintain.txt", "Back at 10:00");
        var ui = Launch();
        Until(() => ui.Text("goDialog/txtContent") == "Back at 10:00");
        Frames(5);
        Assert.False(InLogin());

        // Reset between the two halves removes maintain.txt, so only the minimum-version file
        // applies.
        Reset();
        // With a minimum version of 5 and no package version file written, the launcher is
        // expected to ask for a new install.
        Write(ServerData, "min_version.txt", "5");
        ui = Launch();
        Until(() => ui.Text("goDialog/txtContent") == "We've published new version. Please download and install!");
    }

    [Fact]
    public void ServerDownPromptsRetryThatGoesOnOnceItIsBack()
    {
        Reset();
        StopVersionServer();
        try
        {
            var ui = Launch();
            Until(() => ui.Text("goDialog/txtContent").StartsWith("Failed to connect to server."));
            // The server comes back before the click, so the retry is expected to go on to
            // SceneLogin.
            StartVersionServer();
            ui.Click("goDialog/btnOk");
            Until(InLogin);

            // The error page answers with status 200 but HTML, and the launcher is expected to
            // report it as a failed connection too.
            ServeErrorPage();
            ui = Launch();
            Until(() => ui.Text("goDialog/txtContent").StartsWith("Failed to connect to server."));
        }
        finally
        {
            // Whichever way the test ends, the real version server is restored for the tests that
            // follow.
            StopVersionServer();
            StartVersionServer();
        }
    }
}
