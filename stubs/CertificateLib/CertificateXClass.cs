// Stand-in for a certificate of the CA USB key's COM component (CertificateLib), backed by the
// X509Certificate2 read from its .pfx file.
using System.Security.Cryptography.X509Certificates;

namespace CertificateLib
{
    public class CertificateXClass
    {
        public CertificateXClass(X509Certificate2 certificate)
        {
            X509 = certificate;
        }

        /// <summary>The certificate with its private key, for the crypto of EncPack.</summary>
        public X509Certificate2 X509 { get; }

        /// <summary>The certificate's friendly name, else its subject CN.</summary>
        public string FriendlyName => string.IsNullOrEmpty(X509.FriendlyName) ? X509.GetNameInfo(X509NameType.SimpleName, false) : X509.FriendlyName;
    }
}
