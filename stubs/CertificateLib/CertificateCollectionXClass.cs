// Stand-in for the CA USB key's COM component (CertificateLib): the key's certificates are the
// *.pfx files (empty password) of the folder named by CA_KEY_DIR, default "cakey" beside the executable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace CertificateLib
{
    public class CertificateCollectionXClass
    {
        private readonly List<CertificateXClass> certificates = new List<CertificateXClass>();

        public int CryptoInterface { get; set; }
        public string ProviderModuleName { get; set; }
        public int Quiet { get; set; }
        /// <summary>32: signing certificates (digitalSignature); 16: encryption certificates (keyEncipherment or dataEncipherment).</summary>
        public int CF_KeyUsage { get; set; }

        /// <summary>Reads the key's certificates that fit CF_KeyUsage and returns their count.</summary>
        public int Load()
        {
            certificates.Clear();
            string dir = Environment.GetEnvironmentVariable("CA_KEY_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cakey");
            if (!Directory.Exists(dir))
                return 0;
            X509KeyUsageFlags wanted = CF_KeyUsage == 32 ? X509KeyUsageFlags.DigitalSignature
                : X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DataEncipherment;
            foreach (string file in Directory.GetFiles(dir, "*.pfx").OrderBy(f => f, StringComparer.Ordinal))
            {
                X509Certificate2 cert;
                try { cert = new X509Certificate2(file, ""); }
                catch (Exception) { continue; }
                var usage = cert.Extensions.OfType<X509KeyUsageExtension>().FirstOrDefault();
                if (usage != null && (usage.KeyUsages & wanted) != 0)
                    certificates.Add(new CertificateXClass(cert));
            }
            return certificates.Count;
        }

        public CertificateXClass GetAt(int index) => certificates[index];

        /// <summary>The key has no dialog here: the first certificate is chosen.</summary>
        public CertificateXClass SelectCertificateDialog() => certificates.FirstOrDefault();
    }
}
