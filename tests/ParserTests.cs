/*
 * Calls the product list and product data parsers directly, without a data manager. Empty input
 * counts as no data and succeeds with empty lists, while truncated XML or a value that cannot be
 * read as its type makes the whole parse return false.
 */
using Intel.SoftwareManager.Core.DataProvider.DataParser;
using Xunit;

namespace Tests
{
    public class ParserTests
    {
        [Fact]
        public void EmptyXmlIsNoDataAndMalformedXmlFails()
        {
            ProductListParser productListParser = new ProductListParser();
            // An empty string is not an error: true and no products, unlike the truncated document
            // just below.
            Assert.True(productListParser.ParseXMLAndFillProductList("", "P"));
            Assert.Empty(productListParser.ProductList);
            Assert.False(productListParser.ParseXMLAndFillProductList("<products><product id='p1'>", "P"));

            ProductDataParser productDataParser = new ProductDataParser();
            Assert.True(productDataParser.ParseXMLAndFillProductDataLists("", "P", "p1"));
            Assert.Empty(productDataParser.ListUpdateMsg);
            Assert.Empty(productDataParser.ListNewsMsg);
            Assert.Empty(productDataParser.ListLicenseMsg);
            Assert.False(productDataParser.ParseXMLAndFillProductDataLists("<product_data><update id='u1'>", "P", "p1"));
        }

        /// <summary>
        /// Each item is a well-formed element holding one value that does not convert to its type:
        /// a date, a size, a boolean or a licence type.
        /// </summary>
        [Theory]
        [InlineData("<update id='u1' published_date='yesterday'/>")]
        [InlineData("<update id='u1' download_size='big'/>")]
        [InlineData("<update id='u1' allow_to_download_update='yes'/>")]
        [InlineData("<license id='l1' license_type='Forever'/>")]
        public void ValueThatDoesNotReadFails(string item)
        {
            ProductDataParser productDataParser = new ProductDataParser();
            // One unreadable value makes the whole product data document fail, not only that item.
            Assert.False(productDataParser.ParseXMLAndFillProductDataLists("<product_data>" + item + "</product_data>", "P", "p1"));
        }
    }
}
