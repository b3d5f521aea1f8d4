using Android.App;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.AppAlerts;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Droid.Barcode;
using QuameFen.Shared.Droid.UI.AppAlerts;
using QuameFen.Shared.Droid.UI.AppEvents;
using StbImageWriteSharp;
using TinyIoC;
using ZXing;

namespace Ranger.Tests
{
    /// <summary>
    /// The event log, alerts and barcode jobs, run through the real activities and fragments on the
    /// Android stand-in.
    /// </summary>
    public class ScreenTests
    {
        /// <summary>
        /// The upper bound for each wait on screen state in these tests.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(15);

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task EventLog_ListsEvents_RefreshReloads_YesUploadsTheTappedEntry(bool bServerUp)
        {
            TestEnvironment.NewDataFolder();
            await TestEnvironment.StoreSession();
            await using BackOffice oServer = await BackOffice.Start();
            AppEventModel oEvents = new AppEventModel();
            // The events are added before the host starts, so the first load shows both, newest
            // first: row 0 is Location Update and row 1 is Outbox Sent.
            await oEvents.Add("Outbox Sent", "Message one", AppEventCategoryType.General, AppEventPriorityType.Verbose);
            await oEvents.Add("Location Update", "Lat 1", AppEventCategoryType.General, AppEventPriorityType.Verbose);
            using AndroidHost oHost = AndroidHost.Start();

            oHost.StartActivity(typeof(RangerAppEventsActivity));
            Assert.True(oHost.WaitFor(() => oHost.DumpScreen().Contains("(2 rows)"), Timeout));
            string sScreen = oHost.DumpScreen();
            Assert.Contains("title: Ranger", sScreen);
            Assert.Contains("line1 \"Location Update\"", sScreen);
            Assert.Contains("line2 \"Lat 1\"", sScreen);
            // The third line holds the entry ID and its creation time: weekday, month
            // abbreviation, day, then h:mm:ss with AM or PM.
            Assert.Matches("line3 \"ID #2 created \\w{3}, \\w{3} \\d+ @ \\d+:\\d\\d:\\d\\d [AP]M\"", sScreen);

            // A second tap right after the first is dropped: one dialog; No does nothing
            oHost.TapListRow(1);
            // The second tap on row 1 comes at once and is ignored.
            oHost.TapListRow(1);
            sScreen = oHost.DumpScreen();
            // Exactly one line of the dump starts with "dialog:", which proves only one dialog
            // opened.
            Assert.Single(sScreen.Split('\n'), s => s.StartsWith("dialog:"));
            // The dialog names row 1, the older event Outbox Sent with ID #1.
            Assert.Contains("dialog: Upload | Upload this Event Log entry?\\n\\nOutbox Sent\\nID #1 created", sScreen);
            oHost.PressDialogButton("No");
            Assert.DoesNotContain("dialog:", oHost.DumpScreen());

            // An event added while the screen is open appears only after the refresh menu item
            // reloads the list, giving 3 rows.
            await oEvents.Add("Shift Start", "Truck 12", AppEventCategoryType.General, AppEventPriorityType.Verbose);
            oHost.TapMenuItem(oHost.GetId("ranger_menu_item_refresh"));
            Assert.True(oHost.WaitFor(() => oHost.DumpScreen().Contains("(3 rows)"), Timeout));
            // Nothing has reached the server yet, because answering No uploaded nothing.
            Assert.Empty(oServer.Store.Collection("appEvents"));

            if (!bServerUp)
            {
                // Stopping the server before the tap makes the upload fail, so the notice reads
                // Failed.
                await oServer.DisposeAsync();
            }
            // Row 0 is now the newest event, Shift Start with ID #3.
            oHost.TapListRow(0);
            oHost.PressDialogButton("Yes");
            string sNotice = "notice: Upload " + (bServerUp ? "Successful" : "Failed") + "\\nEvent Log entry:\\nShift Start\\nID #3 created";
            // The screen dump is passed as the failure message, so a missing notice shows what was
            // on screen instead.
            Assert.True(oHost.WaitFor(() => oHost.DumpScreen().Contains(sNotice), Timeout), oHost.DumpScreen());
            if (bServerUp)
            {
                Newtonsoft.Json.Linq.JToken oStored = Assert.Single(oServer.Store.Collection("appEvents"));
                Assert.Equal("Shift Start", (string)oStored["subject"]);
                // The server stores the ID and creation line appended to the description after a
                // newline.
                Assert.StartsWith("Truck 12\nID #3 created", (string)oStored["description"]);
            }
        }

        [Fact]
        public async Task AlertManager_ShowsEveryAlert_KeepsLoggedKinds_AlertsScreenListsThemAndRefreshReloads()
        {
            TestEnvironment.NewDataFolder();
            using AndroidHost oHost = AndroidHost.Start();
            // The alert manager is taken from the container that starting the host filled.
            IAlertManager<RangerAlertType> oAlerts = TinyIoCContainer.Current.Resolve<IAlertManager<RangerAlertType>>();
            AppAlertModel oModel = new AppAlertModel();

            oAlerts.Notify("Violation Updated", "A violation was updated", RangerAlertType.TimedAndLogged, AlertPriority.Normal, true);
            oAlerts.Notify("Upload Successful", "Event Log entry", RangerAlertType.Timed, AlertPriority.Normal);
            oAlerts.Notify("AlertGeofence", "Entered", RangerAlertType.None, AlertPriority.Normal);
            oAlerts.Notify("Violation Deleted", "A violation was deleted", RangerAlertType.Home, AlertPriority.Normal, true);
            // TimedAndLogged and Home alerts are stored, while Timed and None alerts only show as
            // notices. The wait is therefore for 2 stored alerts plus the notice of the last
            // alert.
            Assert.True(oHost.WaitFor(() => Task.Run(oModel.GetAppAlerts).Result.Count == 2 && oHost.DumpScreen().Contains("notice: Violation Deleted"), Timeout));
            // Titles are sorted before comparing, so the stored order does not matter.
            Assert.Equal(new[] { "Violation Deleted", "Violation Updated" }, (await oModel.GetAppAlerts()).Select(a => a.Title).OrderBy(s => s));
            Assert.Contains("notice: Upload Successful\\nEvent Log entry", oHost.DumpScreen());
            Assert.Contains("notice: AlertGeofence\\nEntered", oHost.DumpScreen());

            oHost.StartActivity(typeof(RangerAppAlertsActivity));
            Assert.True(oHost.WaitFor(() => oHost.DumpScreen().Contains("(2 rows)"), Timeout));
            string sScreen = oHost.DumpScreen();
            Assert.Contains("line1 \"Violation Updated\"", sScreen);
            Assert.Contains("line2 \"A violation was updated\"", sScreen);
            Assert.Matches("line3 \"ID #1 created \\w{3}, \\w{3} \\d+ @ \\d+:\\d\\d:\\d\\d [AP]M\"", sScreen);

            // A new alert shows after Refresh only
            oAlerts.Notify("Violation Added", "A violation was added", RangerAlertType.TimedAndLogged, AlertPriority.Normal);
            // The new alert is stored at once, so the count reaches 3 while the open list still
            // shows 2 rows.
            Assert.True(oHost.WaitFor(() => Task.Run(oModel.GetAppAlerts).Result.Count == 3, Timeout));
            Assert.Contains("(2 rows)", oHost.DumpScreen());
            // Only Refresh reloads the list, and the new alert then shows as the first row.
            oHost.TapMenuItem(oHost.GetId("ranger_menu_item_refresh"));
            Assert.True(oHost.WaitFor(() => oHost.DumpScreen().Contains("line1 \"Violation Added\""), Timeout));
            Assert.Contains("(3 rows)", oHost.DumpScreen());
        }

        [Fact]
        public async Task BarcodeScanner_CallsBackOnTheUiThreadWithTheQrText_OrNullWhenThereIsNone()
        {
            TestEnvironment.NewDataFolder();
            using AndroidHost oHost = AndroidHost.Start();
            Activity oActivity = oHost.StartActivity(typeof(RangerAppAlertsActivity));

            // The null pass writes a blank white image, and the scanner must report null for it.
            foreach (string sText in new[] { "LOT-7/STALL-42", null })
            {
                // Each pass writes a new, uniquely named file under the temp folder.
                string sImage = Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N") + ".png");
                WritePng(sImage, sText);
                // The scanner takes its image from the path in this variable. It is cleared after
                // the loop so later tests do not scan this image.
                Environment.SetEnvironmentVariable("RANGER_SCANNER_IMAGE", sImage);
                TaskCompletionSource<(string, string)> oCalled = new TaskCompletionSource<(string, string)>();

                // The call returns true when the scan starts. The callback records the text and
                // the name of its thread, which must be "main".
                Assert.True(new CameraBarcodeScanner().ScanBarcodeAsync(oActivity, s => oCalled.SetResult((s, Thread.CurrentThread.Name))));
                Assert.Equal((sText, "main"), await oCalled.Task.WaitAsync(Timeout));
            }
            Environment.SetEnvironmentVariable("RANGER_SCANNER_IMAGE", null);
        }

        /// <summary>
        /// A PNG of the QR code of the text drawn by ZXing.Net, or of a white square for null.
        /// </summary>
        private static void WritePng(string sFile, string sText)
        {
            int iSize = 200;
            // The buffer starts as opaque white RGBA, 200 × 200 × 4 = 160000 bytes, all 255.
            byte[] oRgba = Enumerable.Repeat((byte)255, iSize * iSize * 4).ToArray();
            if (sText != null)
            {
                // The QR code is rendered at the same 200×200 size, so its pixel array has as many
                // bytes as the buffer.
                BarcodeWriterPixelData oWriter = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = new ZXing.Common.EncodingOptions { Width = iSize, Height = iSize } };
                ZXing.Rendering.PixelData oPixels = oWriter.Write(sText);
                // Swaps the first and third byte of each pixel, turning ZXing's BGRA pixels into
                // the RGBA order the writer is told to expect; alpha keeps its 255.
                for (int i = 0; i < oRgba.Length; i += 4)
                {
                    (oRgba[i], oRgba[i + 1], oRgba[i + 2]) = (oPixels.Pixels[i + 2], oPixels.Pixels[i + 1], oPixels.Pixels[i]);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            using FileStream oStream = File.Create(sFile);
            // StbImageWriteSharp encodes the raw RGBA buffer as a 200×200 PNG.
            new ImageWriter().WritePng(oRgba, iSize, iSize, ColorComponents.RedGreenBlueAlpha, oStream);
        }
    }
}
