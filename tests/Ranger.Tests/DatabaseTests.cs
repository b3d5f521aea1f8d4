/*
 * Exercises the app's local SQLite data models for patrols, properties with lots, and violations.
 * Each test first makes a fresh data folder, so the models open an empty database. Each test
 * drives one model through its write methods and reads rows back through its queries, pinning down
 * replace, update, delete and null-input behaviour. A nested ISummaryCount class and the
 * NewViolation factory supply input rows. One test races three updates of a single violation row
 * to show that none overwrites another. The last test checks the pure formatting helpers on
 * Violation and Lot.
 */
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;

namespace Ranger.Tests
{
    /// <summary>
    /// Models are created only after NewDataFolder, so each works on that test's database file,
    /// which is Ranger.db3 in the returned folder.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// Minimal ISummaryCount used as input to UpdateSummaryCountForLot. Only CompanyLotId picks
        /// the lot row; the other three values are copied into it.
        /// </summary>
        private class SummaryCount : ISummaryCount
        {
            public long CompanyLotId { get; set; }
            public long SummaryCountWaiting { get; set; }
            public long SummaryCountViolation { get; set; }
            public DateTime SummaryCountTimestamp { get; set; }
        }

        /// <summary>
        /// A fixed base time, so created dates and status times compare exactly. Tests offset it by
        /// minutes, hours or days.
        /// </summary>
        private static readonly DateTime s_dDay = new DateTime(2024, 5, 1, 8, 0, 0);

        /// <summary>
        /// CreatedDate is s_dDay plus iMinutes, which lets ordering tests control sort order by
        /// minutes. A ViolationID of 0 with an sOfflineID gives the shape of an offline row.
        /// </summary>
        private static Violation NewViolation(long lID, long lCompanyLotID, string sStatus, int iMinutes, string sOfflineID = null)
        {
            return new Violation() { ViolationID = lID, CompanyLotID = lCompanyLotID, Status = sStatus, CreatedDate = s_dDay.AddMinutes(iMinutes), OfflineID = sOfflineID };
        }

        [Fact]
        public async Task Patrols_PopulateInsertUpdateQueryDelete()
        {
            TestEnvironment.NewDataFolder();
            PatrolDataModel oModel = new PatrolDataModel();
            // Populate with no argument loads six sample patrols. The second call with null also
            // succeeds, and the count stays at 6.
            Assert.True(await oModel.Populate());
            Assert.True(await oModel.Populate(null));
            Assert.Equal(6, (await oModel.QueryAllPatrols()).Count);

            // Replace-on-insert by PatrolJobID: the sample row 2 is replaced, a new job is added.
            Assert.True(await oModel.InsertPatrol(new Patrol() { PatrolJobID = 2, CompanyLotID = 70, LotName = "Lot Two", ReceivedDate = s_dDay.AddDays(-1) }));
            // Job 7 is new, so the total goes from 6 to 7; job 2 was replaced rather than added.
            Assert.True(await oModel.InsertPatrol(new Patrol() { PatrolJobID = 7, CompanyLotID = 70, LotName = "Lot Seven", ReceivedDate = s_dDay }));
            Assert.False(await oModel.InsertPatrol(null));
            List<Patrol> oAll = await oModel.QueryAllPatrols();
            Assert.Equal(7, oAll.Count);
            Assert.Equal("Lot Two", oAll.Single(p => p.PatrolJobID == 2).LotName);
            // The replaced job 2 is now listed after the five untouched sample rows and before job
            // 7, so replacing a row changes its place in QueryAllPatrols.
            Assert.Equal(new long[] { 2, 7 }, oAll.Skip(5).Select(p => p.PatrolJobID));

            // UpdatePatrol copies fields but not the status; UpdatePatrolStatus writes only that.
            Assert.True(await oModel.UpdatePatrolStatus(7, "ENROUTE", s_dDay.AddHours(1)));
            // The IGNORED status passed here must not overwrite the ENROUTE status written just
            // before.
            Assert.True(await oModel.UpdatePatrol(new Patrol() { PatrolJobID = 7, CompanyLotID = 71, LotName = "Lot 7b", PhysicalLatitude = "N32.7767", ReceivedDate = s_dDay, Status = "IGNORED" }));
            // An update for a job that has no row returns false rather than inserting one.
            Assert.False(await oModel.UpdatePatrol(new Patrol() { PatrolJobID = 99 }));
            Assert.False(await oModel.UpdatePatrolStatus((Patrol)null, "X", s_dDay));
            Patrol oPatrol = await oModel.QueryByPatrolID(7);
            // LotName, CompanyLotID and PhysicalLatitude come from UpdatePatrol; Status and
            // StatusTime come from UpdatePatrolStatus.
            Assert.Equal(("Lot 7b", 71L, "N32.7767", "ENROUTE", s_dDay.AddHours(1)), (oPatrol.LotName, oPatrol.CompanyLotID, oPatrol.PhysicalLatitude, oPatrol.Status, oPatrol.StatusTime));
            // A null status is stored as an empty string, as the next assertion reads back.
            Assert.True(await oModel.UpdatePatrolStatus(oPatrol, null, s_dDay));
            Assert.Equal("", (await oModel.QueryByPatrolID(7)).Status);
            Assert.Null(await oModel.QueryByPatrolID(99));

            // UpdateLastAlertDateTime stamps the current local time, so the check allows a minute
            // of slack.
            Assert.True(await oModel.UpdateLastAlertDateTime(7));
            Assert.True((DateTime.Now - (await oModel.QueryByPatrolID(7)).LastAlertDateTime).TotalMinutes < 1);
            Assert.False(await oModel.UpdateLastAlertDateTime(99));

            // Only job 2 is left on lot 70, because UpdatePatrol moved job 7 to lot 71.
            Assert.Equal(new long[] { 2 }, (await oModel.QueryByCompanyLotID(70)).Select(p => p.PatrolJobID));
            Assert.Empty(await oModel.QueryByCompanyLotID(5));
            // QueryIsPatrolAssigned looks up by PatrolJobID and
            // QueryIsPatrolAssignedByCompanyLotID looks up by lot; lot 71 is true through job 7.
            Assert.True(await oModel.QueryIsPatrolAssigned(2));
            Assert.False(await oModel.QueryIsPatrolAssigned(99));
            Assert.True(await oModel.QueryIsPatrolAssignedByCompanyLotID(71));
            Assert.False(await oModel.QueryIsPatrolAssignedByCompanyLotID(5));

            // Deleting by object and deleting by ID both return true only when a row was removed,
            // so the second delete of job 2 returns false. Seven rows minus two leaves five.
            Assert.True(await oModel.DeletePatrol(oPatrol));
            Assert.True(await oModel.DeletePatrol(2));
            Assert.False(await oModel.DeletePatrol(2));
            Assert.False(await oModel.DeletePatrol(null));
            Assert.Equal(5, (await oModel.QueryAllPatrols()).Count);

            // After Destroy, queries return an empty list rather than failing.
            Assert.True(await oModel.Destroy());
            Assert.Empty(await oModel.QueryAllPatrols());
        }

        [Fact]
        public async Task Properties_PopulateThroughConvertersCountsAndQueries()
        {
            // The folder path is kept so the same database file can be opened directly further
            // down.
            string sFolder = TestEnvironment.NewDataFolder();
            PropertyDataModel oModel = new PropertyDataModel();
            // Source rows are tuples. Populate maps them through the given converters, so any
            // input type works.
            List<(long, string)> oProperties = new List<(long, string)>() { (11, "Westgate"), (12, "Eastgate") };
            // Lot tuples are (LotID, CompanyLotID, PropertyID, Name): lots 501 and 502 belong to
            // property 11, and lot 503 to property 12.
            List<(long, long, long, string)> oLots = new List<(long, long, long, string)>() { (501, 5001, 11, "North"), (502, 5002, 11, "East"), (503, 5003, 12, "Annex") };
            Assert.True(await oModel.Populate(oProperties, p => new Property() { PropertyID = p.Item1, Name = p.Item2 },
                oLots, l => new Lot() { LotID = l.Item1, CompanyLotID = l.Item2, PropertyID = l.Item3, Name = l.Item4 }));
            // Null lists with null converters are accepted as nothing to populate.
            Assert.True(await oModel.Populate<int, int>(null, null, null, null));
            // A converter that throws fails the populate and adds no row.
            Assert.False(await oModel.Populate<(long, string), int>(oProperties, p => throw new FormatException(), null, null));

            // Properties and lots both come back sorted by name: Eastgate before Westgate, then
            // Annex, East, North.
            Assert.Equal(new[] { "Eastgate", "Westgate" }, (await oModel.QueryProperties()).Select(p => p.Name));
            // QueryProperties(11) filters on PropertyID and QueryLots(502) filters on LotID.
            Assert.Equal(new[] { "Westgate" }, (await oModel.QueryProperties(11)).Select(p => p.Name));
            Assert.Equal(new[] { "Annex", "East", "North" }, (await oModel.QueryLots()).Select(l => l.Name));
            Assert.Equal(new[] { "East" }, (await oModel.QueryLots(502)).Select(l => l.Name));
            // QueryLot looks up by CompanyLotID, so 5001 finds North while LotID 501 finds
            // nothing. QueryLotByLotID works the other way round.
            Assert.Equal("North", (await oModel.QueryLot(5001)).Name);
            Assert.Null(await oModel.QueryLot(501));
            Assert.Equal(5003, (await oModel.QueryLotByLotID(503)).CompanyLotID);
            Assert.Null(await oModel.QueryLotByLotID(5003));

            // Summary counts match on CompanyLotID; an unknown lot fails the list but not the rest.
            Assert.True(await oModel.UpdateSummaryCountForLot(new SummaryCount() { CompanyLotId = 5002, SummaryCountWaiting = 3, SummaryCountViolation = 9, SummaryCountTimestamp = s_dDay }));
            // Entries are applied one at a time. The 5003 entry is written and stays written, even
            // though 502 (a LotID, not a CompanyLotID) makes the call return false.
            Assert.False(await oModel.UpdateSummaryCountForLot(new List<ISummaryCount>() { new SummaryCount() { CompanyLotId = 5003, SummaryCountWaiting = 1 }, new SummaryCount() { CompanyLotId = 502 } }));
            // A null list counts as success, while a single null summary fails.
            Assert.True(await oModel.UpdateSummaryCountForLot((List<ISummaryCount>)null));
            Assert.False(await oModel.UpdateSummaryCountForLot((ISummaryCount)null));
            Lot oLot = await oModel.QueryLot(5002);
            // Only the summary fields change; the name and PropertyID set by Populate are kept.
            Assert.Equal((3L, 9L, s_dDay, "East", 11L), (oLot.SummaryCountWaiting, oLot.SummaryCountViolation, oLot.SummaryCountTimestamp, oLot.Name, oLot.PropertyID));
            Assert.Equal(1, (await oModel.QueryLot(5003)).SummaryCountWaiting);

            // Spaces have no writer in the app; rows written into the same file are read back.
            Assert.Empty(await oModel.QuerySpaces());
            // Opens the model's own file with the SQLite library to write Space rows directly.
            using (SQLite.SQLiteConnection oConn = new SQLite.SQLiteConnection(Path.Combine(sFolder, "Ranger.db3")))
            {
                // Spaces are inserted out of order to show that QuerySpaces sorts by name: A1, B2,
                // C3.
                oConn.InsertAll(new[] { new Space() { SpaceID = 2, LotID = 501, Name = "B2" }, new Space() { SpaceID = 1, LotID = 501, Name = "A1" }, new Space() { SpaceID = 3, LotID = 502, Name = "C3" } });
            }
            Assert.Equal(new[] { "A1", "B2", "C3" }, (await oModel.QuerySpaces()).Select(s => s.Name));
            // QuerySpaces(id) filters on SpaceID: 2 gives B2, while 501 is a LotID and matches
            // nothing.
            Assert.Equal(new[] { "B2" }, (await oModel.QuerySpaces(2)).Select(s => s.Name));
            Assert.Empty(await oModel.QuerySpaces(501));

            Assert.True(await oModel.Destroy());
            Assert.Empty(await oModel.QueryLots());
        }

        [Fact]
        public async Task Violations_InsertReplaceAndQuery()
        {
            TestEnvironment.NewDataFolder();
            ViolationDataModel oModel = new ViolationDataModel();

            // Offline insert replaces by OfflineID.
            Assert.True(await oModel.InsertOfflineViolation(NewViolation(0, 5001, "WAITING", 0, "off-1")));
            // The same OfflineID means the row is replaced, so the lot still has one violation.
            Assert.True(await oModel.InsertOfflineViolation(NewViolation(0, 5001, "OPPORTUN", 1, "off-1")));
            Assert.Equal("OPPORTUN", (await oModel.QueryViolationByOfflineID("off-1")).Status);
            Assert.Single(await oModel.QueryViolationsByLot(5001));

            // The server copy (HistoricalOfflineID) replaces the offline row; a resend replaces by ViolationID.
            Violation oServer = NewViolation(100, 5001, "WAITING", 2);
            // HistoricalOfflineID names the offline row this server row came from, and inserting
            // it removes the row that has that OfflineID.
            oServer.HistoricalOfflineID = "off-1";
            Assert.True(await oModel.InsertViolation(oServer));
            Assert.Null(await oModel.QueryViolationByOfflineID("off-1"));
            // The second insert with ViolationID 100 replaces the first, leaving one row for lot
            // 5001.
            Assert.True(await oModel.InsertViolation(NewViolation(100, 5001, "CANCEL", 2)));
            Assert.Equal("CANCEL", (await oModel.QueryViolationByViolationID(100)).Status);
            Assert.Single(await oModel.QueryViolationsByLot(5001));
            Assert.Null(await oModel.QueryViolationByViolationID(404));
            // A null OfflineID finds nothing, even though the server row was stored without an
            // OfflineID.
            Assert.Null(await oModel.QueryViolationByOfflineID(null));

            // A lot's list replaces all of that lot's rows and no other lot's; a null list changes nothing.
            Assert.True(await oModel.InsertViolations(5002, new List<Violation>() { NewViolation(201, 5002, "WAITING", 5), NewViolation(202, 5002, "OPPORTUN", 3), NewViolation(203, 5002, "WAITING", 4) }));
            // The second list for 5002 removes 201 to 203 entirely, because none of their IDs come
            // back.
            Assert.True(await oModel.InsertViolations(5002, new List<Violation>() { NewViolation(211, 5002, "WAITING", 15), NewViolation(212, 5002, "OPPORTUN", 13), NewViolation(213, 5002, "WAITING", 14) }));
            // A null list returns false and leaves 211 to 213 as they were.
            Assert.False(await oModel.InsertViolations(5002, null));
            // The default order is by CreatedDate ascending: 212 at 13 minutes, 213 at 14, 211 at
            // 15. Passing false reverses it.
            Assert.Equal(new long[] { 212, 213, 211 }, (await oModel.QueryViolationsByLot(5002)).Select(v => v.ViolationID));
            Assert.Equal(new long[] { 211, 213, 212 }, (await oModel.QueryViolationsByLot(5002, false)).Select(v => v.ViolationID));
            // Lot 5001's row 100 is untouched by the replace for 5002.
            Assert.Single(await oModel.QueryViolationsByLot(5001));

            // Types are kept per lot: ViolationTypeID 1 exists for both 5002 and 5001 without one
            // replacing the other.
            Assert.True(await oModel.InsertViolationTypes(5002, new List<ViolationType>() { new ViolationType() { ViolationTypeID = 1, CompanyLotID = 5002, Description = "Fire lane" }, new ViolationType() { ViolationTypeID = 2, CompanyLotID = 5002, Description = "Blocking", Order = 2 } }));
            Assert.True(await oModel.InsertViolationTypes(5001, new List<ViolationType>() { new ViolationType() { ViolationTypeID = 1, CompanyLotID = 5001, Description = "Fire lane" } }));
            Assert.False(await oModel.InsertViolationTypes(5001, null));
            Assert.Equal(new[] { "Blocking", "Fire lane" }, (await oModel.QueryViolationTypesByLot(5002)).Select(t => t.Description));
            // DeleteViolationTypes returns true only when rows were removed, so the second call
            // returns false. Lot 5001's type survives.
            Assert.True(await oModel.DeleteViolationTypes(5002));
            Assert.False(await oModel.DeleteViolationTypes(5002));
            Assert.Empty(await oModel.QueryViolationTypesByLot(5002));
            Assert.Single(await oModel.QueryViolationTypesByLot(5001));
        }

        [Fact]
        public async Task Violations_UpdateAndDelete()
        {
            TestEnvironment.NewDataFolder();
            ViolationDataModel oModel = new ViolationDataModel();
            // DriverNotes and TowJobTicketNumber are set to show which fields a full update
            // overwrites and which it keeps.
            Violation oViolation = NewViolation(300, 5001, "WAITING", 0);
            oViolation.DriverNotes = "blue tarp";
            oViolation.TowJobTicketNumber = "T-1";
            Assert.True(await oModel.InsertViolation(oViolation));

            // Full update copies the listed fields and keeps the tow job fields.
            Assert.True(await oModel.UpdateViolation(new Violation() { ViolationID = 300, CompanyLotID = 5001, Status = "OPPORTUN", License = "ABC123", CreatedDate = s_dDay }));
            // There is no row for 301, so the update returns false.
            Assert.False(await oModel.UpdateViolation(new Violation() { ViolationID = 301 }));
            Violation oRow = await oModel.QueryViolationByViolationID(300);
            // DriverNotes becomes null because the update's violation had none, while the tow
            // ticket T-1 survives.
            Assert.Equal(("OPPORTUN", "ABC123", (string)null, "T-1"), (oRow.Status, oRow.License, oRow.DriverNotes, oRow.TowJobTicketNumber));

            // A null note keeps the notes, an empty one clears them.
            Assert.True(await oModel.UpdateViolationStatus(300, "WAITING", s_dDay.AddHours(1), "towed"));
            Assert.True(await oModel.UpdateViolationStatus(oRow, null, s_dDay.AddHours(2), null));
            oRow = await oModel.QueryViolationByViolationID(300);
            // The null status is stored as an empty string, StatusTime takes the later time, and
            // the notes stay towed.
            Assert.Equal(("", s_dDay.AddHours(2), "towed"), (oRow.Status, oRow.StatusTime.Value, oRow.DriverNotes));
            Assert.False(await oModel.UpdateViolationStatus((Violation)null, "WAITING", s_dDay, null));

            // Tow job status: null optionals keep what is stored.
            Assert.True(await oModel.UpdateViolationTowJobStatus(300, 4, s_dDay, "35.00", 77, null, "hooked"));
            Assert.True(await oModel.UpdateViolationTowJobStatus(oRow, 5, s_dDay.AddMinutes(5), null, null, "T-2", null));
            oRow = await oModel.QueryViolationByViolationID(300);
            // Status and time come from the second call, fee and lot from the first, the ticket
            // from the second, and the notes from the first.
            Assert.Equal((5L, s_dDay.AddMinutes(5), "35.00", 77L, "T-2", "hooked"), (oRow.TowJobStatusID, oRow.TowJobStatusTime, oRow.TowJobDroppedFee, oRow.TowJobLotID, oRow.TowJobTicketNumber, oRow.TowJobDriverNotes));
            Assert.False(await oModel.UpdateViolationTowJobStatus(301, 5, s_dDay, null, null, null, null));

            // Detail update regenerates the vehicle description from the new values.
            Assert.True(await oModel.UpdateViolationDetail(oRow, "2015", " Red", "Honda", "Civic", "VIN1", "XYZ9", "TX", "C-7"));
            oRow = await oModel.QueryViolationByViolationID(300);
            Assert.Equal(("2015 Red Honda Civic", "VIN1", "XYZ9 (TX)", "C-7"), (oRow.VehicleDescription, oRow.Vin, oRow.GetFormattedLicensePlate(), oRow.CaseNumber));
            // With only the make given, the description is rebuilt from the new values alone, so
            // it becomes just Ford rather than keeping the old year and model.
            Assert.True(await oModel.UpdateViolationDetail(300, null, null, "Ford", null, null, null, null, null));
            Assert.Equal("Ford", (await oModel.QueryViolationByViolationID(300)).VehicleDescription);

            Assert.True(await oModel.UpdateLastAlertDateTime(300));
            Assert.True(await oModel.UpdateLastApprovedSignatureDateTime(300));
            oRow = await oModel.QueryViolationByViolationID(300);
            // Both stamps are the current local time, so each lies within a minute of now.
            Assert.True((DateTime.Now - oRow.LastAlertDateTime).TotalMinutes < 1 && (DateTime.Now - oRow.LastApprovedSignatureDateTime.Value).TotalMinutes < 1);
            Assert.False(await oModel.UpdateLastAlertDateTime(301));

            // Offline rows are deleted by OfflineID; a repeat delete or a null ID returns false.
            Assert.True(await oModel.InsertOfflineViolation(NewViolation(0, 5001, "WAITING", 1, "off-9")));
            Assert.True(await oModel.DeleteOfflineViolation("off-9"));
            Assert.False(await oModel.DeleteOfflineViolation("off-9"));
            Assert.False(await oModel.DeleteOfflineViolation(null));
            // The delete by object removes the row, so the delete by the same ID returns false,
            // and lot 5001 is then empty.
            Assert.True(await oModel.DeleteViolation(oRow));
            Assert.False(await oModel.DeleteViolation(300));
            Assert.False(await oModel.DeleteViolation(null));
            Assert.Empty(await oModel.QueryViolationsByLot(5001));
        }

        [Fact]
        public async Task Violations_ConcurrentUpdatesOfOneRowAreNotLost()
        {
            TestEnvironment.NewDataFolder();
            ViolationDataModel oModel = new ViolationDataModel();
            Assert.True(await oModel.InsertViolation(NewViolation(400, 5001, "WAITING", 0)));
            // Each round runs three writers at once on row 400, each changing a different column.
            // If any of them wrote back a whole stale row, another's value would be lost and the
            // check below would fail. A hundred rounds give many interleavings.
            for (int i = 1; i <= 100; i++)
            {
                await Task.WhenAll(
                    oModel.UpdateViolationStatus(400, "S" + i, s_dDay, null),
                    oModel.UpdateViolationTowJobStatus(400, i, s_dDay, null, null, null, null),
                    new ViolationDataModel().UpdateViolationDetail(400, "" + i, null, null, null, null, null, null, null));
                Violation oRow = await oModel.QueryViolationByViolationID(400);
                Assert.Equal(("S" + i, (long)i, "" + i), (oRow.Status, oRow.TowJobStatusID, oRow.VehicleYear));
            }
        }

        [Fact]
        public void Formatters_ViolationAndLot()
        {
            Violation oViolation = new Violation() { TowJobDroppedFee = "35.00", License = " ABC123 ", Address1 = "12 Main St", City = "Austin", State = "TX", Zip = "78701" };
            // An empty description gives the placeholder, the fee gets a dollar sign, the license
            // is trimmed, and the address is the street, a newline, then "city, state zip".
            Assert.Equal(("No Vehicle Description", "$35.00", "ABC123", "12 Main St\nAustin, TX 78701"),
                (oViolation.GetFormattedVehicleDescription(), oViolation.GetFormattedDroppedFee(), oViolation.GetFormattedLicensePlate(), oViolation.GetFormattedAddress()));
            oViolation = new Violation() { VehicleDescription = "Red Civic", LicenseState = "TX", City = "Austin" };
            // No fee gives an empty string, a state alone gives (TX), and a city without a street
            // gives No Address.
            Assert.Equal(("Red Civic", "", "(TX)", "No Address"),
                (oViolation.GetFormattedVehicleDescription(), oViolation.GetFormattedDroppedFee(), oViolation.GetFormattedLicensePlate(), oViolation.GetFormattedAddress()));
            // With neither license nor state the placeholder is returned; a street without a city
            // still ends in a newline.
            Assert.Equal(("No License Plate", "12 Elm\n"), (new Violation().GetFormattedLicensePlate(), new Violation() { Address1 = "12 Elm" }.GetFormattedAddress()));
            // Null parts are skipped and spaces trimmed, so 2015, Red and Civic join with single
            // spaces. Calling with no arguments gives an empty string.
            Assert.Equal(("2015 Red Civic", ""), (oViolation.GenerateVehicleDescription("2015", " Red", null, "Civic "), oViolation.GenerateVehicleDescription()));

            // The flag decides the result. Without it the height reads None even when feet are
            // set; with it and no height it reads Unknown. Otherwise feet are shown with singular
            // or plural units, and inches are added after a comma when not zero.
            Assert.Equal(new[] { "None", "Unknown", "7 feet", "1 foot, 6 inches", "8 feet, 1 inch" }, new[]
            {
                new Lot() { ParkingGarageHeightFeet = 7 },
                new Lot() { ParkingGarageFlag = true },
                new Lot() { ParkingGarageFlag = true, ParkingGarageHeightFeet = 7 },
                new Lot() { ParkingGarageFlag = true, ParkingGarageHeightFeet = 1, ParkingGarageHeightInches = 6 },
                new Lot() { ParkingGarageFlag = true, ParkingGarageHeightFeet = 8, ParkingGarageHeightInches = 1 },
            }.Select(l => l.GetFormattedParkingGarageHeight()));
        }
    }
}
