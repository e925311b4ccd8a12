/*
 * Pairs a data-provider plug-in with an on/off flag. The constructor sets the plug-in once and
 * there is no setter for it, while IsActive can be flipped at any time. A new instance starts
 * active.
 */
using Intel.SoftwareManager.DataProvider.Interface;

namespace Intel.SoftwareManager.Core.DataProvider
{
    /// <summary>
    /// A registered plug-in and whether it is asked for data.
    /// </summary>
    public class DataProvider
    {
        private IDataProviderPlugin _dataProviderPlugin;
        private bool _isActive;

        public DataProvider(IDataProviderPlugin plugin)
        {
            _dataProviderPlugin = plugin;
            _isActive = true;
        }


        public IDataProviderPlugin DataProviderPlugin
        {
            get { return _dataProviderPlugin; }
        }

        public bool IsActive
        {
            set { _isActive = value; }
            get { return _isActive; }
        }
    }
}
