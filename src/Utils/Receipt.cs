/*
 * Classes shaped for XmlSerializer to read a Store purchase receipt: Receipt holds attribute
 * fields, one AppReceipt element and a list of ProductReceipt elements. CreateFromString
 * deserializes through the generic XmlSerializer helper with the receipt namespace as the default,
 * so unqualified elements bind to these properties.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Common.Utils
{
    /// <summary>
    /// Store purchase receipt; parsing expects the Store receipt namespace that real receipts put on
    /// the Receipt element.
    /// </summary>
    public class Receipt
    {
        public static Receipt CreateFromString(string s)
        {
            return XmlSerializer<Receipt>.DeserializeFromString(s, "http://schemas.microsoft.com/windows/2012/store/receipt");
        }

        [XmlAttribute]
        public string Version { get; set; }

        /// <summary>
        /// XmlSerializer reads date attributes in XML Schema dateTime format and throws on other
        /// text.
        /// </summary>
        [XmlAttribute]
        public DateTime ReceiptDate { get; set; }

        [XmlAttribute]
        public string CertificateId { get; set; }

        [XmlAttribute]
        public string ReceiptDeviceId { get; set; }

        [XmlElement]
        public AppReceipt AppReceipt { get; set; }

        /// <summary>
        /// Each repeated ProductReceipt child element is added to this list, with no wrapper
        /// element around them.
        /// </summary>
        [XmlElement]
        public List<ProductReceipt> ProductReceipt { get; set; }
    }

    public class AppReceipt
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string AppId { get; set; }

        [XmlAttribute]
        public DateTime PurchaseDate { get; set; }

        [XmlAttribute]
        public string LicenseType { get; set; }
    }

    public class ProductReceipt
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string AppId { get; set; }

        [XmlAttribute]
        public string ProductId { get; set; }

        [XmlAttribute]
        public DateTime PurchaseDate { get; set; }

        [XmlAttribute]
        public string ProductType { get; set; }
    }
}
