/*
 * Tests the utility helpers. XML serialization round-trips through both string and bytes, Store
 * receipts parse, the 64-bit hash gives fixed values, and Unix timestamps round-trip. It also
 * checks line splitting on Environment.NewLine and climbing to a parent URI.
 */
using System;
using System.Linq;
using Common.Utils;
using Xunit;

namespace Common.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void XmlSerializerRoundTrips()
        {
            var receipt = new ProductReceipt { Id = "1", ProductId = "p", PurchaseDate = new DateTime(2012, 8, 30) };

            // Both forms are checked, so each serializer pair must read back its own output.
            var fromString = XmlSerializer<ProductReceipt>.DeserializeFromString(XmlSerializer<ProductReceipt>.SerializeToString(receipt));
            var fromBytes = XmlSerializer<ProductReceipt>.DeserializeFromBytes(XmlSerializer<ProductReceipt>.SerializeToBytes(receipt));

            foreach (var copy in new[] { fromString, fromBytes })
            {
                Assert.Equal("p", copy.ProductId);
                Assert.Equal(receipt.PurchaseDate, copy.PurchaseDate);
            }
        }

        [Fact]
        public void StoreReceiptParses()
        {
            // The parse must read the one AppReceipt and the ProductReceipt elements in document
            // order from XML that uses the Store receipt namespace.
            var receipt = Receipt.CreateFromString(
                "<Receipt Version=\"1.0\" ReceiptDate=\"2012-08-30T23:10:05Z\" xmlns=\"http://schemas.microsoft.com/windows/2012/store/receipt\">" +
                "<AppReceipt Id=\"r1\" AppId=\"app\" PurchaseDate=\"2012-06-04T23:07:24Z\" LicenseType=\"Full\" />" +
                "<ProductReceipt Id=\"r2\" AppId=\"app\" ProductId=\"Product1\" PurchaseDate=\"2012-08-30T23:08:52Z\" ProductType=\"Durable\" />" +
                "<ProductReceipt Id=\"r3\" AppId=\"app\" ProductId=\"Product2\" PurchaseDate=\"2012-08-30T23:09:52Z\" ProductType=\"Consumable\" />" +
                "</Receipt>");

            Assert.Equal("Full", receipt.AppReceipt.LicenseType);
            Assert.Equal(new[] { "Product1", "Product2" }, receipt.ProductReceipt.Select(p => p.ProductId));
            // The Store namespace applies to that parse alone, not to later calls without one.
            Assert.Equal("2.0", XmlSerializer<Receipt>.DeserializeFromString("<Receipt Version=\"2.0\" />").Version);
        }

        [Fact]
        public void HashIsFnv1a64()
        {
            // The empty input leaves the hash at its starting value.
            Assert.Equal(unchecked((long)0xcbf29ce484222325), "".GetHashFNV1a());
            Assert.Equal(unchecked((long)0xaf63dc4c8601ec8c), "a".GetHashFNV1a());
            // A byte array holding the one byte of "a" hashes the same as the string "a".
            Assert.Equal(unchecked((long)0xaf63dc4c8601ec8c), new byte[] { 0x61 }.GetHashFNV1a());
        }

        [Fact]
        public void UnixTimestampRoundTrips()
        {
            var local = new DateTime(2020, 1, 17, 12, 30, 15, DateTimeKind.Local);
            // A local time with whole seconds comes back unchanged after a round trip through the
            // timestamp.
            Assert.Equal(local, DateTimeExtensions.FromUnixTimestamp(local.ToUnixTimestamp()));
            // FromUnixTimestamp gives local time, so it is converted to UTC before being compared
            // with the epoch.
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), DateTimeExtensions.FromUnixTimestamp(0).ToUniversalTime());
        }

        [Fact]
        public void SplitLinesSplitsOnNewLineOnly()
        {
            var nl = Environment.NewLine;
            // Only Environment.NewLine splits. A lone \r stays inside "b\rc", and a trailing
            // newline yields an empty last element.
            Assert.Equal(new[] { "a", "b\rc", "" }, ("a" + nl + "b\rc" + nl).SplitLines());
            // The argument skips that many characters first: one for "a" plus the newline.
            Assert.Equal(new[] { "b", "c" }, ("a" + nl + "b" + nl + "c").SplitLines(1 + nl.Length));
        }

        [Fact]
        public void MakeParentClimbsOneLevel()
        {
            // A file URI gives its folder, and a folder URI ending in a slash gives its parent
            // folder.
            Assert.Equal(new Uri("http://host/a/b/"), new Uri("http://host/a/b/file.txt").MakeParent());
            Assert.Equal(new Uri("http://host/a/"), new Uri("http://host/a/b/").MakeParent());
        }
    }
}
