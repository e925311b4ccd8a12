/*
 * Defines four typed tables in one DataSet (products, downloads, news and licences), each with a
 * row class whose properties read and write cells by column name. Each table's constructor adds
 * its columns and key, and its Add method inserts values by position. Its Find method looks a row
 * up by provider and id, and its NewRowFromBuilder override makes it create its own row class. The
 * download, news and licence rows derive from ItemRow, which reads the columns those three tables
 * share. The product row stands alone because its table lacks those columns.
 */
using System;
using System.Data;

namespace Intel.SoftwareManager.Core.LocalStore
{
    /// <summary>
    /// Typed DataSet of the per-item state kept between runs. Each table is keyed on its first two
    /// columns: the data provider's name and the item's id.
    /// </summary>
    public class DataSetLocalStore : DataSet
    {
        /// <summary>
        /// Each field is set once by the constructor and never replaced, so each property returns
        /// the same table object that sits in Tables.
        /// </summary>
        private ProductsDataTable _products;
        private DownloadsDataTable _downloads;
        private ProductNewsDataTable _productNews;
        private LicensesDataTable _licenses;

        public DataSetLocalStore()
        {
            // If the set is written to or read from XML, the DataSet, table and column names
            // become the element names, so renaming one changes that format.
            DataSetName = "DataSetLocalStore";
            _products = new ProductsDataTable();
            // Tables are added in a fixed order, so Tables[0] is Products and Tables[3] is
            // Licenses.
            Tables.Add(_products);
            _downloads = new DownloadsDataTable();
            Tables.Add(_downloads);
            _productNews = new ProductNewsDataTable();
            Tables.Add(_productNews);
            _licenses = new LicensesDataTable();
            Tables.Add(_licenses);
        }


        public ProductsDataTable Products
        {
            get { return _products; }
        }

        public DownloadsDataTable Downloads
        {
            get { return _downloads; }
        }

        public ProductNewsDataTable ProductNews
        {
            get { return _productNews; }
        }

        public LicensesDataTable Licenses
        {
            get { return _licenses; }
        }

        /// <summary>
        /// The columns that the Downloads, ProductNews and Licenses rows share.
        /// </summary>
        public class ItemRow : DataRow
        {
            /// <summary>
            /// Protected, so only the three derived row classes build it, each time through its
            /// table's NewRowFromBuilder.
            /// </summary>
            protected ItemRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string data_provider
            {
                set { this["data_provider"] = value; }
                // Each getter casts the cell. A DBNull cell makes the cast throw
                // InvalidCastException, and a row whose table lacks this column makes the name
                // lookup throw ArgumentException.
                get { return (string)this["data_provider"]; }
            }

            public string product_id
            {
                set { this["product_id"] = value; }
                get { return (string)this["product_id"]; }
            }

            public bool is_read
            {
                set { this["is_read"] = value; }
                get { return (bool)this["is_read"]; }
            }

            public bool is_new
            {
                set { this["is_new"] = value; }
                get { return (bool)this["is_new"]; }
            }

            public DateTime show_popup_date
            {
                set { this["show_popup_date"] = value; }
                get { return (DateTime)this["show_popup_date"]; }
            }

            /// <summary>
            /// show_popup_date may be null, and is then not to be read.
            /// </summary>
            public bool Isshow_popup_dateNull()
            {
                // Check this before reading show_popup_date, which throws on a null cell. Rows
                // made by the Add methods always have a date, since those methods take a DateTime.
                return IsNull("show_popup_date");
            }
        }

        public class ProductsDataTable : DataTable
        {
            public ProductsDataTable() : base("Products")
            {
                // product_name and product_version play no part in the key, so they can be changed
                // in place on a found row.
                Columns.Add("data_provider", typeof(string));
                Columns.Add("product_id", typeof(string));
                Columns.Add("product_name", typeof(string));
                Columns.Add("product_version", typeof(string));
                // The key order is provider, then id, and Rows.Find needs its values in that
                // order. Adding a second row with the same pair throws ConstraintException.
                PrimaryKey = new DataColumn[] { Columns[0], Columns[1] };
            }

            /// <summary>
            /// Returns null where there is no such row.
            /// </summary>
            public ProductsRow FindBydata_providerproduct_id(string data_provider, string product_id)
            {
                // The cast succeeds because NewRowFromBuilder makes every row of this table a
                // ProductsRow.
                return (ProductsRow)Rows.Find(new object[] { data_provider, product_id });
            }

            public void AddProductsRow(string data_provider, string product_id, string product_name, string product_version)
            {
                // Values go by position in column order: provider, product id, name, version.
                Rows.Add(data_provider, product_id, product_name, product_version);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Without this override the table would create plain DataRow objects, and the cast
                // in Find would throw InvalidCastException.
                return new ProductsRow(builder);
            }
        }

        public class ProductsRow : DataRow
        {
            /// <summary>
            /// Does not derive from ItemRow, because the Products table has no is_read, is_new or
            /// show_popup_date column and those accessors would throw here.
            /// </summary>
            internal ProductsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string data_provider
            {
                set { this["data_provider"] = value; }
                get { return (string)this["data_provider"]; }
            }

            public string product_id
            {
                set { this["product_id"] = value; }
                get { return (string)this["product_id"]; }
            }

            public string product_name
            {
                set { this["product_name"] = value; }
                get { return (string)this["product_name"]; }
            }

            public string product_version
            {
                set { this["product_version"] = value; }
                get { return (string)this["product_version"]; }
            }
        }

        public class DownloadsDataTable : DataTable
        {
            public DownloadsDataTable() : base("Downloads")
            {
                Columns.Add("data_provider", typeof(string));
                Columns.Add("update_id", typeof(string));
                Columns.Add("product_id", typeof(string));
                Columns.Add("update_title", typeof(string));
                // The three mode columns hold the Download enums as int, and the row reads them
                // back as int rather than as the enum.
                Columns.Add("download_and_install_mode", typeof(int));
                Columns.Add("update_mode", typeof(int));
                Columns.Add("update_upgrade_type", typeof(int));
                Columns.Add("downloading_progress", typeof(int));
                Columns.Add("download_local_file", typeof(string));
                Columns.Add("is_read", typeof(bool));
                Columns.Add("is_new", typeof(bool));
                Columns.Add("show_popup_date", typeof(DateTime));
                // Keyed on provider and update id, so the same update id from two providers gives
                // two rows, and product_id is not part of the key.
                PrimaryKey = new DataColumn[] { Columns[0], Columns[1] };
            }

            /// <summary>
            /// Returns null where there is no such row.
            /// </summary>
            public DownloadsRow FindBydata_providerupdate_id(string data_provider, string update_id)
            {
                // The array order matches the key: provider first, update id second.
                return (DownloadsRow)Rows.Find(new object[] { data_provider, update_id });
            }

            public void AddDownloadsRow(string data_provider, string update_id, string product_id, string update_title, int download_and_install_mode, int update_mode, int update_upgrade_type, int downloading_progress, string download_local_file, bool is_read, bool is_new, DateTime show_popup_date)
            {
                // Twelve values go by position. update_id comes second and product_id third, so
                // swapping them would store each in the other's column and key the row on the
                // product id.
                Rows.Add(data_provider, update_id, product_id, update_title, download_and_install_mode, update_mode, update_upgrade_type, downloading_progress, download_local_file, is_read, is_new, show_popup_date);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DownloadsRow(builder);
            }
        }

        public class DownloadsRow : ItemRow
        {
            internal DownloadsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string update_id
            {
                set { this["update_id"] = value; }
                get { return (string)this["update_id"]; }
            }

            public string update_title
            {
                set { this["update_title"] = value; }
                get { return (string)this["update_title"]; }
            }

            /// <summary>
            /// Holds an EDownloadAndInstallMode as int; for example, Downloading is stored as 2 and
            /// PausedByApp as 4.
            /// </summary>
            public int download_and_install_mode
            {
                set { this["download_and_install_mode"] = value; }
                get { return (int)this["download_and_install_mode"]; }
            }

            public int update_mode
            {
                set { this["update_mode"] = value; }
                get { return (int)this["update_mode"]; }
            }

            public int update_upgrade_type
            {
                set { this["update_upgrade_type"] = value; }
                get { return (int)this["update_upgrade_type"]; }
            }

            /// <summary>
            /// Holds the download percentage; the column itself accepts any int.
            /// </summary>
            public int downloading_progress
            {
                set { this["downloading_progress"] = value; }
                get { return (int)this["downloading_progress"]; }
            }

            public string download_local_file
            {
                set { this["download_local_file"] = value; }
                get { return (string)this["download_local_file"]; }
            }
        }

        public class ProductNewsDataTable : DataTable
        {
            public ProductNewsDataTable() : base("ProductNews")
            {
                Columns.Add("data_provider", typeof(string));
                // news_id is the second key column, so news rows are found by provider and news
                // id, not by product.
                Columns.Add("news_id", typeof(string));
                Columns.Add("product_id", typeof(string));
                Columns.Add("news_title", typeof(string));
                Columns.Add("is_read", typeof(bool));
                // Only the news table has is_removed. ItemRow does not expose it, so it is read
                // through ProductNewsRow.
                Columns.Add("is_removed", typeof(bool));
                Columns.Add("is_new", typeof(bool));
                Columns.Add("show_popup_date", typeof(DateTime));
                PrimaryKey = new DataColumn[] { Columns[0], Columns[1] };
            }

            /// <summary>
            /// Returns null where there is no such row.
            /// </summary>
            public ProductNewsRow FindBydata_providernews_id(string data_provider, string news_id)
            {
                return (ProductNewsRow)Rows.Find(new object[] { data_provider, news_id });
            }

            public void AddProductNewsRow(string data_provider, string news_id, string product_id, string news_title, bool is_read, bool is_removed, bool is_new, DateTime show_popup_date)
            {
                // Eight values go by position, with is_removed placed between is_read and is_new.
                Rows.Add(data_provider, news_id, product_id, news_title, is_read, is_removed, is_new, show_popup_date);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ProductNewsRow(builder);
            }
        }

        public class ProductNewsRow : ItemRow
        {
            internal ProductNewsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string news_id
            {
                set { this["news_id"] = value; }
                get { return (string)this["news_id"]; }
            }

            public string news_title
            {
                set { this["news_title"] = value; }
                get { return (string)this["news_title"]; }
            }

            public bool is_removed
            {
                set { this["is_removed"] = value; }
                get { return (bool)this["is_removed"]; }
            }
        }

        public class LicensesDataTable : DataTable
        {
            public LicensesDataTable() : base("Licenses")
            {
                Columns.Add("data_provider", typeof(string));
                // license_id is the second key column, so licence rows are found by provider and
                // licence id.
                Columns.Add("license_id", typeof(string));
                Columns.Add("product_id", typeof(string));
                Columns.Add("license_title", typeof(string));
                // Licence rows carry their own product_version, separate from the Products table's
                // version column.
                Columns.Add("product_version", typeof(string));
                Columns.Add("license_type", typeof(int));
                // license_type and license_expiration_status hold the LicenseMsg enums as int.
                Columns.Add("license_expiration_status", typeof(int));
                Columns.Add("is_read", typeof(bool));
                Columns.Add("is_new", typeof(bool));
                Columns.Add("show_popup_date", typeof(DateTime));
                PrimaryKey = new DataColumn[] { Columns[0], Columns[1] };
            }

            /// <summary>
            /// Returns null where there is no such row.
            /// </summary>
            public LicensesRow FindBydata_providerlicense_id(string data_provider, string license_id)
            {
                return (LicensesRow)Rows.Find(new object[] { data_provider, license_id });
            }

            public void AddLicensesRow(string data_provider, string license_id, string product_id, string license_title, string product_version, int license_type, int license_expiration_status, bool is_read, bool is_new, DateTime show_popup_date)
            {
                // Ten values go by position; license_type and license_expiration_status are passed
                // in as int.
                Rows.Add(data_provider, license_id, product_id, license_title, product_version, license_type, license_expiration_status, is_read, is_new, show_popup_date);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LicensesRow(builder);
            }
        }

        public class LicensesRow : ItemRow
        {
            internal LicensesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string license_id
            {
                set { this["license_id"] = value; }
                get { return (string)this["license_id"]; }
            }

            public string license_title
            {
                set { this["license_title"] = value; }
                get { return (string)this["license_title"]; }
            }

            public string product_version
            {
                set { this["product_version"] = value; }
                get { return (string)this["product_version"]; }
            }

            /// <summary>
            /// Gives back the stored int; turning it into LicenseMsg.ELicenseType is left to the
            /// caller.
            /// </summary>
            public int license_type
            {
                set { this["license_type"] = value; }
                get { return (int)this["license_type"]; }
            }

            public int license_expiration_status
            {
                set { this["license_expiration_status"] = value; }
                get { return (int)this["license_expiration_status"]; }
            }
        }
    }
}
