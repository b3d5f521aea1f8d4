using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Models.PrivateProperty.Properties;

namespace Ranger.Tests
{
    public class PropertyTests
    {
        [Fact]
        public async Task ListLotsAndPropertiesBySession_FillsTheSessionsPropertiesAndLots()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            // The current lot is set to 502 before listing, so GetLot() with no argument later
            // returns 502, Elm Plaza Garage.
            await new ConfigurationDataModel().Set("PPCompanyLotID", 502L);
            await using var oServer = await BackOffice.Start();
            PropertyModel oModel = new PropertyModel();

            Assert.True((await oModel.ListLotsAndPropertiesBySession()).Success);

            List<Property> oProperties = await oModel.GetProperties();
            // The two properties come back in this order, so index 0 is Commerce Tower, whose
            // state and coordinates are checked next.
            Assert.Equal(new[] { "Commerce Tower", "Elm Street Plaza" }, oProperties.Select(p => p.Name));
            Assert.Equal("TX", oProperties[0].PhysicalState);
            // The nullable coordinates are read through .Value and compared to 6 decimal places,
            // so small floating-point differences still pass.
            Assert.Equal(32.7767, oProperties[0].PhysicalLatitude.Value, 6);
            Assert.Equal(-96.797, oProperties[0].PhysicalLongitude.Value, 6);
            // Lots come back with descending company lot IDs, 503, 502, then 501.
            Assert.Equal(new long[] { 503, 502, 501 }, (await oModel.GetLots()).Select(l => l.CompanyLotID));
            Lot oLot = await oModel.GetLot();
            Assert.Equal("Elm Plaza Garage", oLot.Name);
            Assert.Equal("A502", oLot.AccountID);
            Assert.Equal(7, oLot.ParkingGarageHeightFeet);
            // Lot 501 belongs to property 301, and an ID that was never listed, 504, gives null
            // instead of throwing.
            Assert.Equal(301, (await oModel.GetLot(501)).PropertyID);
            Assert.Null(await oModel.GetLot(504));
        }

        [Fact]
        public async Task ListLotCountsBySession_SetsEachLotsWaitingAndOpportunityCounts()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            await using var oServer = await BackOffice.Start();
            PropertyModel oModel = new PropertyModel();
            await oModel.ListLotsAndPropertiesBySession();

            Assert.True((await oModel.ListLotCountsBySession()).Success);

            Lot oLot = await oModel.GetLot(501);
            // Lot 501 gets 2 waiting and 1 violation and 502 gets 0 and 1; 503 has neither, yet it
            // is still set to zeros.
            Assert.Equal((2, 1), (oLot.SummaryCountWaiting, oLot.SummaryCountViolation));
            // The timestamp is stamped by the count call, so it falls within the last minute.
            Assert.True(oLot.SummaryCountTimestamp > DateTime.Now.AddMinutes(-1));
            oLot = await oModel.GetLot(502);
            Assert.Equal((0, 1), (oLot.SummaryCountWaiting, oLot.SummaryCountViolation));
            oLot = await oModel.GetLot(503);
            Assert.Equal((0, 0), (oLot.SummaryCountWaiting, oLot.SummaryCountViolation));
        }

        [Fact]
        public async Task SessionClosed_EmptiesTheStore()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            await using var oServer = await BackOffice.Start();
            PropertyModel oModel = new PropertyModel();
            await oModel.ListLotsAndPropertiesBySession();

            Assert.True(await oModel.SessionClosed());

            Assert.Empty(await oModel.GetProperties());
            Assert.Empty(await oModel.GetLots());
        }

        [Fact]
        public async Task ListCalls_FailWithoutChangingTheStore_ForAnUnknownSession()
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            await using var oServer = await BackOffice.Start();
            PropertyModel oModel = new PropertyModel();
            await oModel.ListLotsAndPropertiesBySession();
            // Stores session 999 over the session the lots were listed with, so both list calls
            // below send a session the server does not know.
            await TestEnvironment.StoreSession(lSessionID: 999);

            var oLotsResult = await oModel.ListLotsAndPropertiesBySession();
            var oCountsResult = await oModel.ListLotCountsBySession();

            // Both calls fail with error code 1001, and the three lots from the first listing are
            // still in the store.
            Assert.Equal((false, 1001), (oLotsResult.Success, oLotsResult.ErrorCode));
            Assert.Equal((false, 1001), (oCountsResult.Success, oCountsResult.ErrorCode));
            Assert.Equal(3, (await oModel.GetLots()).Count);
        }
    }
}
