// Stand-in for Standard.Licensing's License, which no package registry serves. Only the members
// LiPo and LicInfo call. A licence is kept as the XML text it was loaded from; the signature is
// part of the licence check and no key is held here, so VerifySignature accepts no licence.
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Standard.Licensing
{
    public class License
    {
        private readonly XElement xml;

        private License(XElement xml)
        {
            this.xml = xml;
        }

        public LicenseAttributes AdditionalAttributes => new LicenseAttributes(xml.Element("LicenseAttributes"));

        public LicenseAttributes ProductFeatures => new LicenseAttributes(xml.Element("ProductFeatures"));

        public static License Load(string xmlText) => new License(XElement.Parse(xmlText));

        public static License Load(TextReader reader) => new License(XElement.Load(reader));

        public void Save(TextWriter writer) => xml.Save(writer);

        public bool VerifySignature(string publicKey) => false;

        public override string ToString() => xml.ToString();
    }

    public class LicenseAttributes
    {
        private readonly XElement parent;

        internal LicenseAttributes(XElement parent)
        {
            this.parent = parent;
        }

        public string Get(string key) =>
            parent?.Elements("Attribute").FirstOrDefault(a => (string)a.Attribute("name") == key)?.Value;
    }
}
