using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SignInTests
    {
        [Fact]
        public void StartHandsOverToSignInSceneWhichAsksTheGateway()
        {
            using (var run = new GameRun())
            {
                run.Do("wait 2");
                Assert.Equal("Loading", run.Scene);
                Assert.Equal("{}", run.SentOn("gate.gateHandler.queryEntry").Single());
                Assert.Empty(run.Exceptions);
            }
        }

        [Fact]
        public void GuestSignInReachesHomeAndRemembersTheLogin()
        {
            using (var run = new GameRun())
            {
                run.SignInAsGuest();
                string login = run.SentOn("connector.entryHandler.logInGame").Single();
                Assert.Contains("\"type\":0", login);
                Assert.Contains("\"username\":\"" + SystemInfo.deviceUniqueIdentifier + "\"", login);
                Assert.Equal("Home", run.Scene);
                Assert.Equal(1, PlayerPrefs.GetInt("g_lastlogintype"));
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("g_loginid"));
            }
        }
    }
}
