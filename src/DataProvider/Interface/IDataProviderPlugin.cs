namespace Intel.SoftwareManager.DataProvider.Interface
{
    /// <summary>
    /// A data-provider plug-in. Each method hands back raw XML, or "" when it has none.
    /// </summary>
    public interface IDataProviderPlugin
    {
        string Name { get; }

        EGetDataError GetProductList(out string productListRawData, bool useLocalCache);

        EGetDataError GetDataByProduct(string productId, out string productDataRawData, bool useLocalCache);

        EGetDataError GetLicenseData(out string licenseRawData, bool useLocalCache);
    }
}
