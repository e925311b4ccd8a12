/*
 * Turns one XML document into three lists of update, news and licence items, each stamped with the
 * provider name and product id the caller passes in. The parse method clears the lists and then
 * walks each kind of child under the root in its own pass. It fills the shared fields through
 * ReadMsgBase and the typed ones through small attribute readers, then lets each item derive its
 * calculated fields. The lists are fields reused across calls, so a caller holding one sees it
 * emptied and refilled on the next parse. The readers throw on bad values, and the single catch
 * turns any throw into a logged false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.DataProvider.DataParser
{
    /// <summary>
    /// Reads &lt;product_data&gt; with its &lt;update&gt;, &lt;news&gt; and &lt;license&gt; items, both
    /// for one product and for a provider's licence data. Attribute names are the property names in
    /// snake case; a missing attribute keeps the constructor's default.
    /// </summary>
    public class ProductDataParser
    {
        private List<UpdateMsg> _listUpdateMsg;
        private List<NewsMsg> _listNewsMsg;
        private List<LicenseMsg> _listLicenseMsg;

        public ProductDataParser()
        {
            _listUpdateMsg = new List<UpdateMsg>(0);
            _listNewsMsg = new List<NewsMsg>(0);
            _listLicenseMsg = new List<LicenseMsg>(0);
        }


        public List<UpdateMsg> ListUpdateMsg
        {
            get { return _listUpdateMsg; }
        }

        public List<NewsMsg> ListNewsMsg
        {
            get { return _listNewsMsg; }
        }

        public List<LicenseMsg> ListLicenseMsg
        {
            get { return _listLicenseMsg; }
        }

        /// <summary>
        /// "" is no data and gives true with empty lists. Malformed XML, or a date, number, boolean
        /// or enum name that does not read, is logged and gives false.
        /// </summary>
        public bool ParseXMLAndFillProductDataLists(string xml, string dataProviderName, string productId)
        {
            // The lists are cleared before the empty check, so neither "" nor a failed parse
            // leaves the previous call's items. After a throw, the lists keep whatever items were
            // added before it.
            _listUpdateMsg.Clear();
            _listNewsMsg.Clear();
            _listLicenseMsg.Clear();
            // Only the exact empty string takes this shortcut. Whitespace alone reaches LoadXml
            // and fails for lack of a root element, which gives false.
            if (xml == "")
                return true;

            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                // The root's name is not checked. SelectNodes("update") takes only direct children
                // of the root, in document order, so deeper items are ignored and interleaved
                // kinds still end up grouped per list.
                foreach (XmlElement element in document.DocumentElement.SelectNodes("update"))
                {
                    UpdateMsg updateMsg = new UpdateMsg();
                    ReadMsgBase(updateMsg, element, dataProviderName, productId);
                    updateMsg.PublishedDate = ReadDate(element, "published_date", updateMsg.PublishedDate);
                    updateMsg.DownloadSize = ReadDouble(element, "download_size", updateMsg.DownloadSize);
                    // GetAttribute gives "" for a missing attribute, so these string fields are
                    // overwritten with "" instead of keeping a default, unlike the Read helpers.
                    updateMsg.DownloadURL = element.GetAttribute("download_url");
                    updateMsg.DownloadURLOnline = element.GetAttribute("download_url_online");
                    updateMsg.DownloadFileName = element.GetAttribute("download_file_name");
                    updateMsg.DownloadFileNameOnline = element.GetAttribute("download_file_name_online");
                    updateMsg.DownloadCheksum = element.GetAttribute("download_checksum");
                    updateMsg.DownloadCheksumOnline = element.GetAttribute("download_checksum_online");
                    updateMsg.AdditionalInfoURL = element.GetAttribute("additional_info_url");
                    updateMsg.LicenseRenewURL = element.GetAttribute("license_renew_url");
                    updateMsg.CommandLineInstallFullImage = element.GetAttribute("command_line_install_full_image");
                    updateMsg.CommandLineUpgradeGetDownloadList = element.GetAttribute("command_line_upgrade_get_download_list");
                    updateMsg.CommandLineUpgradeFullImage = element.GetAttribute("command_line_upgrade_full_image");
                    updateMsg.AllowToDownloadUpdate = ReadBool(element, "allow_to_download_update", updateMsg.AllowToDownloadUpdate);
                    updateMsg.UpdateModeIsSupported = ReadBool(element, "update_mode_is_supported", updateMsg.UpdateModeIsSupported);
                    updateMsg.RelatedUpdatesList = ReadChildList(element, "related_update", "id");
                    updateMsg.InitCalculatedFields();
                    _listUpdateMsg.Add(updateMsg);
                }
                foreach (XmlElement element in document.DocumentElement.SelectNodes("news"))
                {
                    NewsMsg newsMsg = new NewsMsg();
                    ReadMsgBase(newsMsg, element, dataProviderName, productId);
                    newsMsg.PublishedDate = ReadDate(element, "published_date", newsMsg.PublishedDate);
                    newsMsg.InitCalculatedFields();
                    _listNewsMsg.Add(newsMsg);
                }
                foreach (XmlElement element in document.DocumentElement.SelectNodes("license"))
                {
                    LicenseMsg licenseMsg = new LicenseMsg();
                    ReadMsgBase(licenseMsg, element, dataProviderName, productId);
                    licenseMsg.SerialNumber = element.GetAttribute("serial_number");
                    licenseMsg.ProductVersion = element.GetAttribute("product_version");
                    // Enum.Parse here is case-sensitive and also takes a numeric string, so "1"
                    // yields the member whose value is 1.
                    licenseMsg.LicenseType = ReadEnum<LicenseMsg.ELicenseType>(element, "license_type", licenseMsg.LicenseType);
                    licenseMsg.LicenseExpirationStatus = ReadEnum<LicenseMsg.ELicenseExpirationStatus>(element, "license_expiration_status", licenseMsg.LicenseExpirationStatus);
                    licenseMsg.LicenseExpirationEndDate = ReadDate(element, "license_expiration_end_date", licenseMsg.LicenseExpirationEndDate);
                    licenseMsg.AdditionalInfoURL = element.GetAttribute("additional_info_url");
                    licenseMsg.LicenseRenewURL = element.GetAttribute("license_renew_url");
                    licenseMsg.ActivationIsSupported = ReadBool(element, "activation_is_supported", licenseMsg.ActivationIsSupported);
                    licenseMsg.RemoveLicenseIsSupported = ReadBool(element, "remove_license_is_supported", licenseMsg.RemoveLicenseIsSupported);
                    licenseMsg.LicenseFilesList = ReadChildList(element, "license_file", "name");
                    // Runs last, since it reads the type, status and end date.
                    licenseMsg.InitCalculatedFields();
                    _listLicenseMsg.Add(licenseMsg);
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged; the element that failed and the stack
                // trace are not.
                Log.LogError("Error during parsing product data: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Provider name and product id come from the caller, not the XML. Id and title come from
        /// attributes and become "" when absent, so several items can share an empty id.
        /// </summary>
        private static void ReadMsgBase(MsgBase msg, XmlElement element, string dataProviderName, string productId)
        {
            msg.DataProviderName = dataProviderName;
            msg.ProductId = productId;
            msg.Id = element.GetAttribute("id");
            msg.Title = element.GetAttribute("title");
        }

        /// <summary>
        /// ISO 8601, read with the invariant culture.
        /// </summary>
        private static DateTime ReadDate(XmlElement element, string name, DateTime defaultValue)
        {
            // HasAttribute separates absent from empty. An absent attribute keeps the default,
            // while an empty one such as published_date="" is parsed, throws FormatException and
            // fails the whole parse.
            if (!element.HasAttribute(name))
                return defaultValue;
            // With no DateTimeStyles, a value carrying Z or an offset comes back converted to
            // local time; one without stays as written, with an unspecified kind.
            return DateTime.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private static double ReadDouble(XmlElement element, string name, double defaultValue)
        {
            if (!element.HasAttribute(name))
                return defaultValue;
            // The invariant culture makes "." the decimal point on every machine. A comma is read
            // as a thousands separator, so "1,5" gives 15.
            return double.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private static bool ReadBool(XmlElement element, string name, bool defaultValue)
        {
            if (!element.HasAttribute(name))
                return defaultValue;
            // bool.Parse takes "true" or "false" in any letter case, with surrounding white space;
            // "1" or "yes" throws.
            return bool.Parse(element.GetAttribute(name));
        }

        private static T ReadEnum<T>(XmlElement element, string name, T defaultValue) where T : struct
        {
            if (!element.HasAttribute(name))
                return defaultValue;
            return (T)Enum.Parse(typeof(T), element.GetAttribute(name));
        }

        /// <summary>
        /// One attribute of each child element of that name, in document order.
        /// </summary>
        private static List<string> ReadChildList(XmlElement element, string childName, string attributeName)
        {
            // The result is never null. An element without such children gives an empty list, and
            // a child without the attribute adds "", so the count always equals the number of
            // matching children.
            List<string> list = new List<string>(0);
            foreach (XmlElement child in element.SelectNodes(childName))
            {
                list.Add(child.GetAttribute(attributeName));
            }
            return list;
        }
    }
}
