/*
 * Checks LicenseMsg on its own, without a data manager: the expiry text for each licence type and
 * status, the flags that building that text or InitCalculatedFields set, and how the licence file
 * names are joined. The Licence helper builds a message relative to today so the expected values
 * hold on any day.
 */
using System;
using System.Collections.Generic;
using Intel.SoftwareManager.Core.Data;
using Xunit;

namespace Tests
{
    public class LicenseMsgTests
    {
        /// <summary>
        /// Builds a licence with the given type and status; int.MaxValue as daysLeft leaves the end
        /// date at its default instead of setting one.
        /// </summary>
        private static LicenseMsg Licence(LicenseMsg.ELicenseType type, LicenseMsg.ELicenseExpirationStatus status, int daysLeft)
        {
            LicenseMsg licence = new LicenseMsg();
            licence.LicenseType = type;
            licence.LicenseExpirationStatus = status;
            if (daysLeft != int.MaxValue)
            {
                licence.LicenseExpirationEndDate = DateTime.Today.AddDays(daysLeft);
            }
            return licence;
        }

        /// <summary>
        /// Each expected text is a format string in which {0} becomes the end date as "dd MMMM
        /// yyyy"; rows without {0} are compared as they stand, and an evaluation that expired more
        /// than twelve months ago is expected to show no text at all.
        /// </summary>
        [Theory]
        [InlineData(LicenseMsg.ELicenseType.EvaluationExpiration, LicenseMsg.ELicenseExpirationStatus.Ok, 40, "Trial product is available until {0}")]
        [InlineData(LicenseMsg.ELicenseType.EvaluationExpiration, LicenseMsg.ELicenseExpirationStatus.Warning, 7, "Trial product is going to expire at {0}")]
        [InlineData(LicenseMsg.ELicenseType.EvaluationExpiration, LicenseMsg.ELicenseExpirationStatus.Expired, int.MaxValue, "Trial product has expired")]
        [InlineData(LicenseMsg.ELicenseType.EvaluationExpiration, LicenseMsg.ELicenseExpirationStatus.Expired12MAgo, -400, "")]
        [InlineData(LicenseMsg.ELicenseType.SubscriptionExpiration, LicenseMsg.ELicenseExpirationStatus.Warning, 7, "Subscription is going to expire at {0}")]
        [InlineData(LicenseMsg.ELicenseType.SubscriptionExpiration, LicenseMsg.ELicenseExpirationStatus.Expired12MAgo, -400, "Subscription has expired at {0}")]
        [InlineData(LicenseMsg.ELicenseType.SubscriptionExpiration, LicenseMsg.ELicenseExpirationStatus.Ok, int.MaxValue, "Subscription is available")]
        [InlineData(LicenseMsg.ELicenseType.LicenseExpiration, LicenseMsg.ELicenseExpirationStatus.Warning, 7, "License is going to expire at {0}")]
        [InlineData(LicenseMsg.ELicenseType.LicenseExpiration, LicenseMsg.ELicenseExpirationStatus.Expired, -1, "License has expired at {0}")]
        [InlineData(LicenseMsg.ELicenseType.LicenseExpiration, LicenseMsg.ELicenseExpirationStatus.Ok, int.MaxValue, "Available")]
        [InlineData(LicenseMsg.ELicenseType.RetiredLicense, LicenseMsg.ELicenseExpirationStatus.Ok, 40, "Retired product")]
        [InlineData(LicenseMsg.ELicenseType.IncorrectLicense, LicenseMsg.ELicenseExpirationStatus.Unknown, int.MaxValue, "Unlicensed product")]
        public void ExpiryTextFollowsTypeStatusAndEndDate(LicenseMsg.ELicenseType type, LicenseMsg.ELicenseExpirationStatus status, int daysLeft, string expected)
        {
            LicenseMsg licence = Licence(type, status, daysLeft);

            // The invariant culture set in TestData.Init gives fixed month names, so both sides
            // format the date alike.
            Assert.Equal(string.Format(expected, licence.LicenseExpirationEndDate.ToString("dd MMMM yyyy")), licence.GetLicenseExpirationEndDateString());
        }

        [Fact]
        public void TextOfAnEvaluationWithoutSerialNumberMakesItNonRemovable()
        {
            LicenseMsg licence = Licence(LicenseMsg.ELicenseType.EvaluationExpiration, LicenseMsg.ELicenseExpirationStatus.Ok, 40);
            // The flag is read only after the text has been built, since the test name says
            // building it sets RemoveLicenseIsSupported.
            licence.GetLicenseExpirationEndDateString();
            Assert.False(licence.RemoveLicenseIsSupported);

            licence = Licence(LicenseMsg.ELicenseType.LicenseExpiration, LicenseMsg.ELicenseExpirationStatus.Ok, 40);
            licence.GetLicenseExpirationEndDateString();
            Assert.True(licence.RemoveLicenseIsSupported);
        }

        [Fact]
        public void WarningPopsUpOnListedDaysOnly()
        {
            // A subscription warning seven days out is expected to pop up and stay unread.
            LicenseMsg licence = Licence(LicenseMsg.ELicenseType.SubscriptionExpiration, LicenseMsg.ELicenseExpirationStatus.Warning, 7);
            licence.InitCalculatedFields();
            Assert.True(licence.ShowPopupNotification);
            Assert.False(licence.IsRead);

            // An evaluation warning ten days out is expected not to pop up, while thirty days out
            // is; only certain day counts pop up.
            licence = Licence(LicenseMsg.ELicenseType.EvaluationExpiration, LicenseMsg.ELicenseExpirationStatus.Warning, 10);
            licence.InitCalculatedFields();
            Assert.False(licence.ShowPopupNotification);
            Assert.False(licence.IsRead);

            licence = Licence(LicenseMsg.ELicenseType.EvaluationExpiration, LicenseMsg.ELicenseExpirationStatus.Warning, 30);
            licence.InitCalculatedFields();
            Assert.True(licence.ShowPopupNotification);

            // A licence expired more than twelve months ago still pops up.
            licence = Licence(LicenseMsg.ELicenseType.LicenseExpiration, LicenseMsg.ELicenseExpirationStatus.Expired12MAgo, -400);
            licence.InitCalculatedFields();
            Assert.True(licence.ShowPopupNotification);

            // A licence that is still Ok shows no popup, counts as read and can be activated.
            licence = Licence(LicenseMsg.ELicenseType.LicenseExpiration, LicenseMsg.ELicenseExpirationStatus.Ok, 7);
            licence.InitCalculatedFields();
            Assert.False(licence.ShowPopupNotification);
            Assert.True(licence.IsRead);
            Assert.True(licence.ActivationIsSupported);

            // An incorrect licence is expected not to support activation.
            licence = Licence(LicenseMsg.ELicenseType.IncorrectLicense, LicenseMsg.ELicenseExpirationStatus.Unknown, int.MaxValue);
            licence.InitCalculatedFields();
            Assert.False(licence.ActivationIsSupported);
        }

        [Fact]
        public void SkippedFileNamesLeaveNoSeparator()
        {
            LicenseMsg licence = new LicenseMsg();
            // "NONE" and empty names are dropped before joining, so no "; " separator is left
            // behind for them.
            licence.LicenseFilesList = new List<string> { "NONE", "a", "", "NONE", "b" };

            Assert.Equal("a; b", licence.GetLicenseFilesListString());
        }
    }
}
