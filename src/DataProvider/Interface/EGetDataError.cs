namespace Intel.SoftwareManager.DataProvider.Interface
{
    /// <summary>
    /// What a data-provider plug-in reports for each request.
    /// </summary>
    public enum EGetDataError
    {
        Success,
        SuccessUseLocalFiles,
        Canceled,
        ErrorCheckProductsInstalled,
        ErrorConnectionToDataSource,
        ErrorUnknown
    };
}
