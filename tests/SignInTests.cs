/*
 * Drives the sign-in flow end to end through GameRun step scripts and checks what reaches the
 * server, which scene is shown and what PlayerPrefs keeps. Most tests first bring the run to the
 * sign-in scene with AtSignIn. They then send button handlers, server replies, pushes or network
 * events, and read back each request body logged on a route with SentOn. Sign-in bodies are parsed
 * into LoginRequest with Request so their fields can be compared. PlayerPrefs outlives Restart
 * while the SentOn lists start again after it, as the Single checks after Restart show, and this
 * is how remembered and forgotten logins are told apart.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZBTexasPoker;

namespace Tests
{
    public class SignInTests
    {
        /// <summary>
        /// Route of the sign-in request; SentOn with it returns the JSON body of each request sent
        /// on it, in order.
        /// </summary>
        const string Login = "connector.entryHandler.logInGame";

        /// <summary>
        /// JsonUtility fills only the fields present in the JSON, so a field missing from a body
        /// keeps the value a new LoginRequest has.
        /// </summary>
        static LoginRequest Request(string json) { return JsonUtility.FromJson<LoginRequest>(json); }

        /// <summary>
        /// Returns the same run, so further steps can be chained on it.
        /// </summary>
        static GameRun AtSignIn(GameRun run) { return run.Do("wait 1", GameRun.Gate, "wait 0.5"); }

        [Fact]
        public void StartHandsOverToSignInSceneWhichAsksTheGateway()
        {
            using (var run = new GameRun())
            {
                // With no gateway reply for two seconds, the query has gone out exactly once and
                // the run is still on Loading.
                run.Do("wait 2");
                Assert.Equal("Loading", run.Scene);
                Assert.Equal("{}", run.SentOn("gate.gateHandler.queryEntry").Single());
                Assert.Empty(run.Exceptions);
            }
        }

        [Theory]
        [InlineData("127.0.0.1", 3010, "poker-server.example:3010")]
        [InlineData("10.1.2.3", 3020, "10.1.2.3:3020")]
        public void GameClientConnectsToTheServerTheGatewayNames(string host, int port, string url)
        {
            using (var run = new GameRun())
            {
                run.Do("wait 1", "reply gate.gateHandler.queryEntry {\"host\":\"" + host + "\",\"port\":" + port + "}", "wait 0.5");
                Assert.Contains(url, run.Log);
                Assert.Contains("netWorkStateEvent : 0 connected", run.Log);
            }
        }

        [Theory]
        [InlineData("{\"error\":\"busy\"}")]
        [InlineData("{\"host\":\"\",\"port\":3010}")]
        public void FailedGatewayReplyIsAskedAgainAtTheNextSignIn(string reply)
        {
            using (var run = new GameRun())
            {
                // An error reply or an empty host names no server, so pressing guest sign-in
                // queries the gateway a second time instead of logging in.
                run.Do("wait 1", "reply gate.gateHandler.queryEntry " + reply, "wait 0.5", "send LoadingPage signInAsGuest", "wait 0.5");
                Assert.Equal(2, run.SentOn("gate.gateHandler.queryEntry").Count);
                // The login goes out only once this second query is answered, and one login reply
                // then reaches Home.
                run.Do(GameRun.Gate, "wait 0.5");
                Assert.Single(run.SentOn(Login));
                run.Do(GameRun.LoginReply(), "wait 2");
                Assert.Equal("Home", run.Scene);
            }
        }

        [Fact]
        public void GuestSignInReachesHomeAndRemembersTheLogin()
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest();
                LoginRequest login = Request(run.SentOn(Login).Single());
                // Request type 0 is a guest; a first sign-in carries a nickname and an avatar name
                // whose number, for example 7 in avatar7, must lie from 3 to 26.
                Assert.Equal(0, login.type);
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, login.username);
                Assert.NotEmpty(login.nickname);
                Assert.InRange(int.Parse(login.headimg.Substring("avatar".Length)), 3, 26);
                Assert.Equal("Home", run.Scene);
                PlayerData player = ZBTexasPokeGame.getInstance().player;
                // These are the id, name and chips that LoginReply gives without arguments, read
                // back from the player.
                Assert.Equal(("u1", "Guest", 5000L), (player.getId(), player.getName(), player.getTotalMoney()));
                // The saved type uses 1 for guest and 2 for the fb sign-in, unlike the request
                // type; 0 is what GetInt returns when nothing was saved.
                Assert.Equal(1, PlayerPrefs.GetInt("g_lastlogintype"));
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("g_loginid"));
            }
        }

        [Fact]
        public void ReturningPlayerSignsInByItselfWithTheSavedId()
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest();
                run.Restart();
                // No button is pressed after Restart: the saved type and id make the game log in
                // by itself once the gateway has answered.
                AtSignIn(run).Do(GameRun.LoginReply(), "wait 2");
                LoginRequest login = Request(run.SentOn(Login).Single());
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, login.username);
                // An empty nickname marks a plain login, unlike the first guest sign-in which
                // sends one.
                Assert.Equal("", login.nickname);
                Assert.Equal("Home", run.Scene);
            }
        }

        [Fact]
        public void FacebookSignInRegistersWithTheProfileAndReachesHome()
        {
            using (var run = new GameRun())
            {
                // The fb step supplies id, name and picture before the handler reads the profile.
                AtSignIn(run).Do("fb 1000123 Ann https://pics.example/ann.png", "send LoadingPage signInUsingFacebook", "wait 0.5");
                LoginRequest login = Request(run.SentOn(Login).Single());
                // Type 1 with the profile id as username, its name and picture, and 80000 chips
                // registers the account.
                Assert.Equal((1, "1000123", "Ann", "https://pics.example/ann.png", 80000L),
                    (login.type, login.username, login.nickname, login.headimg, login.chips));
                // The picture is kept on the game instance before any reply comes back.
                Assert.Equal("https://pics.example/ann.png", ZBTexasPokeGame.getInstance().facebookImage);
                run.Do(GameRun.LoginReply(80000, 3, "Ann"), "wait 2");
                Assert.Equal("Home", run.Scene);
                Assert.Equal("Ann", ZBTexasPokeGame.getInstance().player.getName());
                Assert.Equal(2, PlayerPrefs.GetInt("g_lastlogintype"));
                Assert.Equal("1000123", PlayerPrefs.GetString("g_loginid"));
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void FacebookSignInWithoutProfileIsCancelledAndTheButtonsComeBack()
        {
            using (var run = new GameRun())
            {
                // With no fb step there is no profile, so nothing is sent and the buttons return
                // with the loading indicator hidden.
                AtSignIn(run).Do("send LoadingPage signInUsingFacebook", "wait 0.5");
                Assert.Empty(run.SentOn(Login));
                Assert.True(run.Active("LoadingPage/guestBtn") && run.Active("LoadingPage/fbBtn"));
                Assert.False(run.Active("LoadingPage/loading"));
                Assert.Equal("Loading", run.Scene);
            }
        }

        [Theory]
        [InlineData("server busy", "failAlert", "failAlertBanned")]
        [InlineData("ban", "failAlertBanned", "failAlert")]
        public void RefusedSignInShowsItsAlertAndTheButtons(string error, string shown, string hidden)
        {
            using (var run = new GameRun())
            {
                // The refusal text picks the alert: ban shows failAlertBanned, the other text here
                // shows failAlert, and the other alert stays hidden.
                AtSignIn(run).Do("send LoadingPage signInAsGuest", "wait 0.5",
                    "reply " + Login + " {\"error\":\"" + error + "\"}", "wait 2");
                Assert.True(run.Active("LoadingPage/" + shown));
                Assert.False(run.Active("LoadingPage/" + hidden));
                Assert.True(run.Active("LoadingPage/guestBtn") && run.Active("LoadingPage/fbBtn"));
                Assert.Equal("Loading", run.Scene);
                // A refused sign-in saves no login type.
                Assert.Equal(0, PlayerPrefs.GetInt("g_lastlogintype"));
            }
        }

        [Fact]
        public void SignInRetriedAfterRefusalsSendsOneRequestOfTheRightKind()
        {
            using (var run = new GameRun())
            {
                // A saved guest login makes the first request after Restart an automatic one,
                // which is refused below.
                run.SignInAsGuest();
                run.Restart();
                string refused = "reply " + Login + " {\"error\":\"server busy\"}";
                // After that refusal, the fb button sends a registration with the profile rather
                // than the saved guest data.
                AtSignIn(run).Do(refused, "wait 2", "send LoadingPage hideLoginFailed",
                    "fb 1000123 Ann https://pics.example/ann.png", "send LoadingPage signInUsingFacebook", "wait 0.5");
                LoginRequest fb = Request(run.SentOn(Login).Last());
                Assert.Equal((1, "1000123", "Ann"), (fb.type, fb.username, fb.nickname));
                // Refused again, the same button adds just one request: the automatic one and two
                // fb ones make 3.
                run.Do(refused, "wait 2", "send LoadingPage hideLoginFailed", "send LoadingPage signInUsingFacebook", "wait 0.5");
                Assert.Equal(3, run.SentOn(Login).Count);
                run.Do(refused, "wait 2", "send LoadingPage hideLoginFailed", "send LoadingPage signInAsGuest", "wait 0.5");
                LoginRequest guest = Request(run.SentOn(Login).Last());
                // Back on the guest button, the request is a plain login: device id with empty
                // nickname and headimg.
                Assert.Equal((0, SystemInfo.deviceUniqueIdentifier, "", ""), (guest.type, guest.username, guest.nickname, guest.headimg));
                run.Do(GameRun.LoginReply(), "wait 2");
                Assert.Equal("Home", run.Scene);
            }
        }

        [Fact]
        public void SignOutFromSettingsReturnsToSignInAndStaysSignedOut()
        {
            using (var run = new GameRun())
            {
                // Settings shows the account as a guest account before signing out.
                run.SignInAsGuest().Do("send HomePageUIManager toggleDialogPanel settingDialog", "wait 0.5");
                Assert.Equal("Guest Account", run.Text("settingDialog/accountType"));
                run.Do("send settingDialog logout", "wait 1");
                Assert.Equal("Loading", run.Scene);
                Assert.False(ZBTexasPokeGame.getInstance().isLogin());
                // Three more seconds still show only the login from the sign-in, so after logout
                // the sign-in scene does not log in by itself.
                run.Do("wait 3");
                Assert.Single(run.SentOn(Login));
                run.Restart();
                // After Restart the saved login no longer triggers a request, and the guest button
                // is offered.
                AtSignIn(run).Do("wait 3");
                Assert.Empty(run.SentOn(Login));
                Assert.True(run.Active("LoadingPage/guestBtn"));
            }
        }

        [Fact]
        public void SignInAgainAfterSignOutLogsInWithoutRegistering()
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest().Do("send HomePageUIManager toggleDialogPanel settingDialog", "wait 0.5", "send settingDialog logout", "wait 1",
                    "send LoadingPage signInAsGuest", "wait 0.5", GameRun.LoginReply(), "wait 2");
                LoginRequest again = Request(run.SentOn(Login).Last());
                // Signing in again after logout sends device id and empty nickname, a login
                // without registration.
                Assert.Equal((SystemInfo.deviceUniqueIdentifier, ""), (again.username, again.nickname));
                Assert.Equal("Home", run.Scene);
            }
        }

        [Fact]
        public void KickedOffByAnotherDeviceReturnsToSignInWithTheAlert()
        {
            using (var run = new GameRun())
            {
                // The kick-off push takes the game to Loading with an Offline notification alert,
                // and the wait after it shows no automatic login follows.
                run.SignInAsGuest().Do("push onKickOff {\"body\":{\"reason\":\"another device\"}}", "wait 1");
                Assert.Equal("Loading", run.Scene);
                Assert.Contains("Canvas/simple_alert_dialog(Clone)/title: Offline notification", run.Texts());
                run.Do("wait 3");
                Assert.Single(run.SentOn(Login));
            }
        }

        [Fact]
        public void OwnKickOfAnAccountAlreadySignedInIsNotShownAsKickedOff()
        {
            using (var run = new GameRun())
            {
                // An already log in refusal makes the client send the same body on the manual kick
                // route; the two bodies are compared as strings.
                AtSignIn(run).Do("send LoadingPage signInAsGuest", "wait 0.5", "reply " + Login + " {\"error\":\"already log in\"}", "wait 0.5");
                Assert.Equal(run.SentOn(Login).Single(), run.SentOn("connector.entryHandler.manulKickSomebody").Single());
                // The kick-off push caused by that request must not bring up Offline notification,
                // and failAlert stays.
                run.Do("push onKickOff {\"body\":{}}", "wait 2");
                Assert.DoesNotContain(run.Texts(), t => t.Contains("Offline notification"));
                Assert.True(run.Active("LoadingPage/failAlert"));
            }
        }

        [Fact]
        public void LostConnectionLogsOutAndAlertsOnceAtTheNextSignInScene()
        {
            using (var run = new GameRun())
            {
                // A network event of -1 while on Home logs out and returns to Loading with the
                // Disconnected dialog.
                run.SignInAsGuest().Do("net -1 connection lost", "wait 3");
                Assert.Equal("Loading", run.Scene);
                Assert.Contains("Canvas/dialogPrefab(Clone)/title: Disconnected", run.Texts());
                Assert.False(ZBTexasPokeGame.getInstance().isLogin());
                // signing in again waits for the new connection before it logs in
                run.Do("send LoadingPage signInAsGuest", "wait 0.5");
                // FindLastIndex gives the last login and LastIndexOf the last connect event; a
                // larger index means the login came after the new connection.
                Assert.True(run.Log.FindLastIndex(l => l.StartsWith("server <- " + Login)) > run.Log.LastIndexOf("netWorkStateEvent : 0 connected"));
                run.Restart();
                // After Restart there is no Disconnected alert and no automatic login, so the
                // alert shows once and the logout is kept.
                AtSignIn(run).Do("wait 2");
                Assert.DoesNotContain(run.Texts(), t => t.Contains("Disconnected"));
                Assert.Empty(run.SentOn(Login));
            }
        }

        [Fact]
        public void LostConnectionOnTheSignInSceneFailsTheSignIn()
        {
            using (var run = new GameRun())
            {
                // Losing the connection while the login is pending fails it: failAlert shows and
                // the buttons return.
                AtSignIn(run).Do("send LoadingPage signInAsGuest", "wait 0.5", "net -1 connection lost", "wait 2");
                Assert.True(run.Active("LoadingPage/failAlert"));
                Assert.True(run.Active("LoadingPage/guestBtn"));
                Assert.Equal("Loading", run.Scene);
            }
        }

        [Fact]
        public void EscapeOpensTheQuitPromptAndNoClosesIt()
        {
            using (var run = new GameRun())
            {
                AtSignIn(run);
                // The Canvas is moved first so the position check shows that the dialog is placed
                // at the Canvas position.
                GameObject.Find("Canvas").transform.position = new Vector3(640, 360, 0);
                run.Do("key Escape", "wait 0.1");
                Assert.Contains("Canvas/simple_alert_dialog(Clone)/title: Leave", run.Texts());
                Assert.Contains("Canvas/simple_alert_dialog(Clone)/negativeBtn: NO", run.Texts());
                Assert.Equal(new Vector3(640, 360, 0), GameObject.Find("simple_alert_dialog(Clone)").transform.position);
                // Button 1 is the NO answer: it closes the dialog, Escape opens it again, and no
                // quit is requested.
                run.Do("send simple_alert_dialog(Clone) onDialogButton 1", "wait 0.1");
                Assert.DoesNotContain(run.Texts(), t => t.Contains("simple_alert_dialog"));
                run.Do("key Escape", "wait 0.1");
                Assert.Contains("Canvas/simple_alert_dialog(Clone)/title: Leave", run.Texts());
                Assert.False(Engine.QuitRequested);
            }
        }

        [Fact]
        public void AndroidBackKeyOpensTheExitPromptNoLetsTimeRunAndYesQuits()
        {
            // The variable makes the run behave as Android; finally clears it so later runs in the
            // same process are not affected.
            System.Environment.SetEnvironmentVariable("GAME_PLATFORM", "Android");
            try
            {
                using (var run = new GameRun())
                {
                    AtSignIn(run).Do("key Escape", "wait 0.1");
                    Assert.Contains("Canvas/MessageView(Clone)/title: EXIT?", run.Texts());
                    Assert.Contains("Canvas/MessageView(Clone)/yesButton/label: YES", run.Texts());
                    Assert.Contains("Canvas/MessageView(Clone)/noButton/label: NO", run.Texts());
                    // The exit prompt pauses time with timeScale 0; NO sets it back to 1, and YES
                    // requests a quit.
                    Assert.Equal(0, Time.timeScale);
                    run.Do("click MessageView(Clone)/noButton", "wait 0.1");
                    Assert.DoesNotContain(run.Texts(), t => t.Contains("MessageView"));
                    Assert.Equal(1, Time.timeScale);
                    run.Do("key Escape", "wait 0.1", "click MessageView(Clone)/yesButton", "wait 0.1");
                    Assert.True(Engine.QuitRequested);
                }
            }
            finally { System.Environment.SetEnvironmentVariable("GAME_PLATFORM", null); }
        }
    }
}
