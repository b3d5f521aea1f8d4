using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Session;

namespace Ranger.Tests
{
    public class SessionTests
    {
        [Fact]
        public async Task CheckLogin_PublishesLoginOnlyForSavedSession()
        {
            TestEnvironment.NewDataFolder();
            int iLogins = 0;
            SessionEventMessage.Subscribe<SessionEventMessage>(m => Interlocked.Increment(ref iLogins), m => m.SessionEvent == SessionEvent.Login);

            Assert.False(await new SessionModel().CheckLogin());
            Assert.Equal(0, iLogins);

            await TestEnvironment.StoreSession();
            Assert.True(await new SessionModel().CheckLogin());
            Assert.Equal(1, iLogins);
        }

        [Fact]
        public async Task Configuration_ReadsNumbersAsIntOrLongAndMissingAsDefault()
        {
            TestEnvironment.NewDataFolder();
            ConfigurationDataModel oConfig = new ConfigurationDataModel();
            await oConfig.Set("CompanyID", 7L);
            Assert.Equal(7, await oConfig.Get<int>("CompanyID"));
            Assert.Equal(7L, await oConfig.Get<long>("CompanyID"));
            Assert.Null(await oConfig.Get<string>("Missing"));
            await oConfig.Set<string>("UserName", null);
            Assert.Null(await oConfig.Get<string>("UserName"));
        }
    }
}
