/*
 * Signs in, registers and resets passwords through the game's login popup against a GameApiServer
 * run on this machine for each test, seeded with one user and password. The constructor finds a
 * free port, and Start points PhotonManager's host at the server before the first frame. Requests
 * take real time, so tests poll with Until, which runs frames and sleeps between them. Dispose
 * clears the engine and save folder first, then stops the server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DaltaZo;
using DRAVATRO_LayerWindow;
using GameApi;
using UnityEngine;
using Xunit;

/// <summary>Signing in, against the web API stand-in on this machine, on a port of the test's own.</summary>
public class OnlineTests : GameTest
{
    private readonly GameApiServer m_Server;

    public OnlineTests()
    {
        // Binding to port 0 lets the system pick a free port. Stopping the probe releases that
        // port for the server.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Server = new GameApiServer(port);
        m_Server.AddUser("finn", "secret");
        m_Server.Start();
    }

    public override void Dispose()
    {
        base.Dispose();
        m_Server.Dispose();
    }

    private void Start()
    {
        // The host is set in the callback because StartGame runs it before the first two frames,
        // before the game can send any request.
        StartGame(() => PhotonManager.Instance.m_Host = m_Server.Url);
    }

    /// <summary>
    /// Runs frames, no faster than the clock, while the requests travel, until the condition holds; for
    /// longer than PhotonManager's own request timeout, so that the game decides when a request fails.
    /// </summary>
    private static bool Until(Func<bool> i_Condition)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // The limit is three times the game's request timeout. With a timeout of 2 seconds,
        // polling stops after 6, so a failing request ends through the game's own timeout first.
        while (!i_Condition() && clock.Elapsed.TotalSeconds < 3 * PhotonManager.Instance.m_RequestTimeout)
        {
            Engine.Frame();
            // About one frame at 60 per second, so frames never run ahead of the clock.
            Thread.Sleep(17);
        }
        // The condition is checked once more, so a result that arrives during the last pass still
        // counts.
        return i_Condition();
    }

    private LoginPopup OpenLogin()
    {
        Window<MainMenuWindow>(WindowID.ID.MainMenuWindow).OnClick_Profile();
        Engine.Frame();
        Window<ProfileWindow>(WindowID.ID.ProfileWindow).OnClick_AddPlayer();
        Engine.Frame();
        Window<AddPlayerWindow>(WindowID.ID.AddPlayerWindow).OnClick_Login();
        return Window<LoginPopup>(WindowID.ID.LoginPopup);
    }

    private void SignIn(string i_Name, string i_Password, bool i_KeepLoggedIn = false)
    {
        LoginPopup login = OpenLogin();
        // Fields are set through the popup's handlers, in the order a user would fill them, before
        // login is clicked.
        login.OnToggle_KeepLoggedIn(i_KeepLoggedIn);
        login.OnEdit_UserName(i_Name);
        login.OnEdit_Password(i_Password);
        login.OnClick_Login();
    }

    [Fact]
    public void SigningInTakesTheAccountIntoTheProfileWhileTheBusyPopupShows()
    {
        Start();
        SignIn("finn", "secret");

        // The busy popup must show while the request is on its way, and close only after the login
        // has finished.
        Assert.True(Until(() => Window<BusyPopup>(WindowID.ID.BusyPopup) != null));
        Assert.True(Until(() => !PhotonManager.Instance.IsLogginIn));
        Assert.Null(Window<LoginPopup>(WindowID.ID.LoginPopup));
        Profile profile = ProfileManager.Instance.CurrentProfile;
        Assert.Equal("finn", profile.m_Name);
        Assert.False(string.IsNullOrEmpty(profile.m_UserToken));
        Assert.True(PhotonManager.Instance.IsPhotonUser);
        Assert.True(Until(() => Window<BusyPopup>(WindowID.ID.BusyPopup) == null));
        Assert.NotNull(Window<ProfileWindow>(WindowID.ID.ProfileWindow));
        Assert.Contains(ADMSManager.Instance.m_Tracked, e => e.Contains("signin"));
        // The save folder must hold exactly one file, and the password must not appear in its
        // text.
        Assert.DoesNotContain("secret", File.ReadAllText(Directory.GetFiles(m_SaveFolder).Single()));
    }

    [Fact]
    public void AWrongPasswordIsRefusedWithTheServersErrorAndCancellingCloses()
    {
        Start();
        SignIn("finn", "guess");
        LoginPopup login = Window<LoginPopup>(WindowID.ID.LoginPopup);

        // Polls until the server's error reaches the label. The second try with an unknown name
        // changes the message to the one for a missing user.
        Assert.True(Until(() => login.m_Error.text != string.Empty));
        Assert.Equal("Wrong password.", login.m_Error.text);
        Assert.False(PhotonManager.Instance.IsPhotonUser);
        login.OnEdit_UserName("nobody");
        login.OnClick_Login();
        Assert.True(Until(() => login.m_Error.text == "This user does not exist."));

        // Cancel closes only the login popup, leaving the add player window under it.
        login.OnClick_Cancel();
        Assert.Null(Window<LoginPopup>(WindowID.ID.LoginPopup));
        Assert.NotNull(Window<AddPlayerWindow>(WindowID.ID.AddPlayerWindow));
    }

    [Fact]
    public void AGameSavedOnlineComesBackOnANewProfileWithItsBadges()
    {
        Start();
        SignIn("finn", "secret");
        Assert.True(Until(() => PhotonManager.Instance.IsPhotonUser && Window<BusyPopup>(WindowID.ID.BusyPopup) == null));
        // Progress changes are saved locally and then sent with OnSave. Until waits for the upload
        // to finish before the profile is switched.
        ProfileManager.Instance.CurrentProfile.m_Coins = 321;
        PowerupManager.Instance.UnlockNextPowerup(PowerupType.Magnet);
        PowerupManager.Instance.UnlockNextPowerup(PowerupType.Magnet);
        VehiculeManager.Instance.UnlockNextVehicule();
        VehiculeManager.Instance.UnlockNextVehicule();
        BadgeManager.Instance.Notify(BadgeID.ID.FullyEquipped, true);
        SaveGameManager.Instance.SaveAllData();
        PhotonManager.Instance.OnSave();
        Assert.True(Until(() => !PhotonManager.Instance.IsSaving));

        // The new profile starts with no coins and no badge. It gets one unlock of each kind, so
        // the indices of 2 after signing in come from the online save.
        ProfileManager.Instance.SwitchProfile(ProfileManager.Instance.CreateProfile(2));
        Assert.Equal(0, ProfileManager.Instance.CurrentProfile.m_Coins);
        Assert.False(BadgeManager.Instance.GetBadge(BadgeID.ID.FullyEquipped).Completed());
        PowerupManager.Instance.UnlockNextPowerup(PowerupType.Magnet);
        VehiculeManager.Instance.UnlockNextVehicule();
        // Back closes the open window before the login path is walked again.
        WindowManager.Instance.OnBackButton();
        Engine.Frame();
        SignIn("finn", "secret");
        Assert.True(Until(() => ProfileManager.Instance.CurrentProfile.m_Coins == 321));

        Assert.True(BadgeManager.Instance.GetBadge(BadgeID.ID.FullyEquipped).Completed());
        Assert.Equal(2, PowerupManager.Instance.GetLatestUpgradePowerupIndex(PowerupType.Magnet));
        Assert.Equal(2, VehiculeManager.Instance.GetLastestUpgradeVehiculeIndex());
        Assert.True(Until(() => Window<ProfileWindow>(WindowID.ID.ProfileWindow)?.m_Coins.text == "321"));
    }

    [Fact]
    public void ARememberedAccountSignsInAgainOnTheNextStart()
    {
        Start();
        // Keep logged in is on, so after Quit and a fresh start the account signs in again without
        // the popup.
        SignIn("finn", "secret", true);
        Assert.True(Until(() => PhotonManager.Instance.IsPhotonUser && !PhotonManager.Instance.IsLogginIn));
        Application.Quit();

        // Engine.Reset and Start are used instead of Restart, because Restart calls StartGame
        // without the callback that points the host at the server.
        Engine.Reset();
        Start();

        Assert.True(Until(() => PhotonManager.Instance.IsPhotonUser && !PhotonManager.Instance.IsLogginIn));
        Assert.Equal("finn", ProfileManager.Instance.CurrentProfile.m_Name);
    }

    [Fact]
    public void OnASaveWithABadgeANewAccountIsRegisteredWithAFreeNameAndSignedIn()
    {
        Start();
        // A badge is set and saved, then the game starts again. Join is expected to fill the user
        // name field with a name from the server.
        BadgeManager.Instance.Notify(BadgeID.ID.FullyEquipped, true);
        SaveGameManager.Instance.SaveAllData();
        Engine.Reset();
        Start();

        LoginPopup login = OpenLogin();
        login.OnClick_Join();
        Assert.True(Until(() => login.m_UserName.text != string.Empty));
        string name = login.m_UserName.text;
        Assert.Equal("Your favourite animal?", login.m_Question.text);
        // Selecting question 1 is expected to fill the answer field with "Red".
        login.OnSelect_Question(1);
        Assert.Equal("Red", login.m_Answer.text);
        login.OnEdit_Password("pass");
        login.OnClick_Submit();

        Assert.True(Until(() => PhotonManager.Instance.IsPhotonUser && !PhotonManager.Instance.IsLogginIn));
        Assert.Equal(name, ProfileManager.Instance.CurrentProfile.m_Name);
        Assert.Null(Window<LoginPopup>(WindowID.ID.LoginPopup));
    }

    [Fact]
    public void AForgottenPasswordIsResetAfterTheSecretAnswerAndTheNewOneSignsIn()
    {
        Start();
        bool registered = false;
        // Registers a second user directly through PhotonManager, with 2 and 3 as the two number
        // arguments. The callback sets the flag only on success.
        PhotonManager.Instance.SendRegisterRequest("lou", "old", 2, 3, (ok, code, data) => registered = ok);
        Assert.True(Until(() => registered));
        LoginPopup login = OpenLogin();
        login.OnClick_ForgotPassword();
        login.OnEdit_UserName("lou");
        login.OnSelect_Question(1);
        login.OnClick_Submit();
        // With question 1 selected, the reset is refused. Selecting answer 2 lets it through to
        // the new password step.
        Assert.True(Until(() => login.m_Error.text == "The name or the answer is wrong."));

        login.OnSelect_Answer(2);
        login.OnClick_Submit();
        Assert.True(Until(() => login.m_Title.text == "Choose a new password"));
        login.OnEdit_Password("new");
        login.OnEdit_ConfirmPassword("neu");
        login.OnClick_Submit();
        // The mismatch is caught before any request: the error is checked at once, with no Until.
        Assert.Equal("The passwords must match.", login.m_Error.text);
        login.OnEdit_ConfirmPassword("new");
        login.OnClick_Submit();
        // A successful reset brings the popup back to sign-in, where the new password works.
        Assert.True(Until(() => login.m_Title.text == "Sign in"));

        login.OnEdit_Password("new");
        login.OnClick_Login();
        Assert.True(Until(() => PhotonManager.Instance.IsPhotonUser && !PhotonManager.Instance.IsLogginIn));
        Assert.Equal("lou", ProfileManager.Instance.CurrentProfile.m_Name);
    }
}
