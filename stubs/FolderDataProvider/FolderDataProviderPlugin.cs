// Stand-in for a data-provider plug-in that fetches its XML from the vendor's update server,
// which cannot be had here: it serves the XML files of one folder, and the folder plays the server.
using System.IO;
using Intel.SoftwareManager.DataProvider.Interface;

namespace FolderDataProvider
{
    /// <summary>
    /// Serves products.xml, product_&lt;id&gt;.xml and licenses.xml from one folder. useLocalCache
    /// changes nothing, since the folder is its only source.
    /// </summary>
    public class FolderDataProviderPlugin : IDataProviderPlugin
    {
        private string _name;
        private string _folder;

        public FolderDataProviderPlugin(string name, string folder)
        {
            _name = name;
            _folder = folder;
        }


        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// A missing folder is a lost connection; a missing products.xml means no product is
        /// installed.
        /// </summary>
        public EGetDataError GetProductList(out string productListRawData, bool useLocalCache)
        {
            EGetDataError result = ReadFile("products.xml", out productListRawData);
            if (result == EGetDataError.Success && !File.Exists(Path.Combine(_folder, "products.xml")))
            {
                result = EGetDataError.ErrorCheckProductsInstalled;
            }
            return result;
        }

        public EGetDataError GetDataByProduct(string productId, out string productDataRawData, bool useLocalCache)
        {
            return ReadFile("product_" + productId + ".xml", out productDataRawData);
        }

        public EGetDataError GetLicenseData(out string licenseRawData, bool useLocalCache)
        {
            return ReadFile("licenses.xml", out licenseRawData);
        }

        /// <summary>
        /// A missing folder gives ErrorConnectionToDataSource, a missing file Success; both with "".
        /// </summary>
        private EGetDataError ReadFile(string fileName, out string rawData)
        {
            rawData = "";
            if (!Directory.Exists(_folder))
            {
                return EGetDataError.ErrorConnectionToDataSource;
            }
            string path = Path.Combine(_folder, fileName);
            if (File.Exists(path))
            {
                rawData = File.ReadAllText(path);
            }
            return EGetDataError.Success;
        }
    }
}
