using System.Collections.Generic;

namespace Intel.SoftwareManager.Core.DataProvider
{
    public class DataProviderManager
    {
        /// <summary>
        /// Starts empty; the program that uses the library adds its providers.
        /// </summary>
        public static List<DataProvider> DataProviderList = new List<DataProvider>(0);
    }
}
