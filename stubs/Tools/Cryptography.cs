// Stands in for the maker's Tools library (Tools.Security.Cryptography), which is not shipped: only the members the three parts call.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace Tools.Security.Cryptography
{
    public static class CheckPointSecurity
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("CheckPointSecurity");

        /// <summary>
        /// Reversible encoding of a stored code: the UTF-8 bytes mixed with a fixed key, as Base64.
        /// </summary>
        public static string CryptCode(string code)
        {
            if (code == null) return null;
            return Convert.ToBase64String(Mix(Encoding.UTF8.GetBytes(code)));
        }

        public static string DecryptCode(string code)
        {
            if (code == null) return null;
            return Encoding.UTF8.GetString(Mix(Convert.FromBase64String(code)));
        }

        /// <summary>
        /// The number in hexadecimal digits, two at least.
        /// </summary>
        public static string ConvertToHexString(int value)
        {
            return value.ToString("X2");
        }

        private static byte[] Mix(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] ^= (byte)(Key[i % Key.Length] + i);
            return data;
        }
    }

    public static class XmlCryptography
    {
        /// <summary>
        /// Signs the whole document with an enveloped XML signature made with the RSA key given as XML.
        /// </summary>
        public static void SignXml(XmlDocument doc, string privateKeyXml)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKeyXml);
                SignedXml signedXml = new SignedXml(doc);
                signedXml.SigningKey = rsa;
                Reference reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signedXml.AddReference(reference);
                signedXml.ComputeSignature();
                doc.DocumentElement.AppendChild(doc.ImportNode(signedXml.GetXml(), true));
            }
        }

        /// <summary>
        /// Checks the document's enveloped signature with the RSA public key given as XML.
        /// </summary>
        public static bool VerifyXml(XmlDocument doc, string publicKeyXml, bool throwEx)
        {
            try
            {
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKeyXml);
                    XmlNodeList nodes = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
                    if (nodes.Count != 1)
                        throw new CryptographicException("The document has " + nodes.Count + " signatures, one is expected.");
                    SignedXml signedXml = new SignedXml(doc);
                    signedXml.LoadXml((XmlElement)nodes[0]);
                    if (!signedXml.CheckSignature(rsa))
                        throw new CryptographicException("The signature of the document is not valid.");
                    return true;
                }
            }
            catch (Exception)
            {
                if (throwEx) throw;
                return false;
            }
        }
    }
}
