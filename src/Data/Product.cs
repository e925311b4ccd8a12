/*
 * Holds the identity of a product: its data provider name, id, name and version, each starting as
 * an empty string.
 */
namespace Intel.SoftwareManager.Core.Data
{
    public class Product
    {
        /// <summary>
        /// Marker for a property with no value. LicenseMsg.GetLicenseFilesListString skips list
        /// entries equal to it, just as it skips empty ones.
        /// </summary>
        public const string UndefinedProperty = "NONE";

        private string _dataProviderName;
        private string _id;
        private string _productName;
        private string _productVersion;

        public Product()
        {
            _dataProviderName = "";
            _id = "";
            _productName = "";
            _productVersion = "";
        }


        public string DataProviderName
        {
            set { _dataProviderName = value; }
            get { return _dataProviderName; }
        }

        public string Id
        {
            set { _id = value; }
            get { return _id; }
        }

        public string ProductName
        {
            set { _productName = value; }
            get { return _productName; }
        }

        public string ProductVersion
        {
            set { _productVersion = value; }
            get { return _productVersion; }
        }
    }
}
