using System;
using System.Collections.Generic;
using System.Xml;
using Intel.SoftwareManager.Core.Data;
using Intel.SoftwareManager.Logging;

namespace Intel.SoftwareManager.Core.DataProvider.DataParser
{
    /// <summary>
    /// Reads a provider's product list: &lt;products&gt; holding one &lt;product id name version/&gt;
    /// per product.
    /// </summary>
    public class ProductListParser
    {
        private List<Product> _productList;

        public ProductListParser()
        {
            _productList = new List<Product>(0);
        }


        public List<Product> ProductList
        {
            get { return _productList; }
        }

        /// <summary>
        /// "" is no data and gives true with an empty list; malformed XML is logged and gives false.
        /// </summary>
        public bool ParseXMLAndFillProductList(string xml, string dataProviderName)
        {
            _productList.Clear();
            if (xml == "")
                return true;

            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(xml);
                foreach (XmlElement element in document.DocumentElement.SelectNodes("product"))
                {
                    Product product = new Product();
                    product.DataProviderName = dataProviderName;
                    product.Id = element.GetAttribute("id");
                    product.ProductName = element.GetAttribute("name");
                    product.ProductVersion = element.GetAttribute("version");
                    _productList.Add(product);
                }
            }
            catch (Exception e)
            {
                Log.LogError("Error during parsing product list: " + e.Message);
                return false;
            }
            return true;
        }
    }
}
