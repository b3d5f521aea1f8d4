/*
 * Checks that a value stored as the long 7 reads back as int 7 or long 7, and that a missing key
 * and a stored null both read as null.
 */
using QuameFen.Shared.Core.Database;

namespace Ranger.Tests
{
    public class SessionTests
    {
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
