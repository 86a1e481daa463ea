/*
 * Writes PKCS#12 files by hand. Pfx builds each DER structure from the inside out with Der, Int
 * and Hex: a fresh RSA key, then a self-signed certificate, then an encrypted private key, then
 * the MAC-protected container. Kdf derives the 3DES key, IV and MAC key from the salt. Folder
 * writes two such files and then sets CA_KEY_DIR, which is process-wide, so the last call decides
 * which folder later readers see.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ZennoZa.Tests
{
    /// <summary>The user's CA key: a folder of .pfx files that the CertificateLib stand-in reads.</summary>
    public static class CaKey
    {
        /// <summary>
        /// Points the stand-in (CA_KEY_DIR) at dir, made with a signing (签名公司) and an encryption
        /// (加密公司) certificate when withCerts, else empty (no key plugged in); returns dir.
        /// </summary>
        public static string Folder(string dir, bool withCerts = true)
        {
            Directory.CreateDirectory(dir);
            if (withCerts)
            {
                File.WriteAllBytes(Path.Combine(dir, "sign.pfx"), Pfx("签名公司", 0x80));
                File.WriteAllBytes(Path.Combine(dir, "enc.pfx"), Pfx("加密公司", 0x20));
            }
            // Set even when withCerts is false, so the variable then names an empty folder rather
            // than keeping the previous one.
            Environment.SetEnvironmentVariable("CA_KEY_DIR", dir);
            return dir;
        }

        // A self-signed RSA certificate with the given keyUsage bits, in a PKCS#12 file with an empty
        // password (3DES-shrouded key, SHA-1 MAC, one iteration), as mono reads it.
        private static byte[] Pfx(string cn, byte usage)
        {
            // A fresh 2048-bit key on each call, so the signing and encryption files hold
            // different keys.
            var rsa = new RSACryptoServiceProvider(2048);
            // true exports the private values (D, P, Q and the CRT parts) that the PKCS#8 key
            // below needs.
            var k = rsa.ExportParameters(true);
            byte[] alg = Der(0x30, Hex("06092A864886F70D01010B0500")), rsaAlg = Der(0x30, Hex("06092A864886F70D0101010500"));
            byte[] name = Der(0x30, Der(0x31, Der(0x30, Hex("0603550403"), Der(0x0C, Encoding.UTF8.GetBytes(cn)))));
            byte[] spki = Der(0x30, rsaAlg, Der(3, new byte[1], Der(0x30, Int(k.Modulus), Int(k.Exponent))));
            // The extension value is an OCTET STRING around a BIT STRING whose first byte counts
            // unused trailing bits. 0x80 (10000000) uses one bit, leaving 7; 0x20 (00100000) uses
            // three, leaving 5.
            byte[] keyUsage = Der(0x30, Der(0x30, Hex("0603551D0F0101FF"), Der(4, Der(3, new byte[] { (byte)(usage == 0x80 ? 7 : 5), usage }))));
            byte[] validity = Der(0x30, Der(0x17, Encoding.ASCII.GetBytes("200101000000Z")), Der(0x17, Encoding.ASCII.GetBytes("491231000000Z")));
            // Version [0] holds 2, which X.509 reads as v3, needed for the [3] extensions; the
            // same name as issuer and subject makes the certificate self-signed.
            byte[] tbs = Der(0x30, Der(0xA0, Int(new byte[] { 2 })), Int(new byte[] { 1 }), alg, name, validity, name, spki, Der(0xA3, keyUsage));
            // Signed with its own key; tag 3 is a BIT STRING whose leading zero byte says no bits
            // are unused.
            byte[] cert = Der(0x30, tbs, alg, Der(3, new byte[1], rsa.SignData(tbs, CryptoConfig.MapNameToOID("SHA256"))));
            // PrivateKeyInfo version 0 wraps an RSAPrivateKey, also version 0, with its fields in
            // the order that structure fixes.
            byte[] pkcs8 = Der(0x30, Int(new byte[1]), rsaAlg, Der(4, Der(0x30, Int(new byte[1]), Int(k.Modulus), Int(k.Exponent),
                Int(k.D), Int(k.P), Int(k.Q), Int(k.DP), Int(k.DQ), Int(k.InverseQ))));
            // one is the DER iteration count, used both by the key encryption parameters and by
            // the MAC data, so both match the single round Kdf does.
            byte[] salt = new byte[8], one = Int(new byte[] { 1 });
            var des = TripleDES.Create();
            // Ids 1, 2 and 3 select key, IV and MAC key material in the PKCS#12 derivation; 24
            // bytes is a three-key 3DES key.
            des.Key = Kdf(1, salt, 24);
            des.IV = Kdf(2, salt, 8);
            // The .NET TripleDES defaults are CBC with PKCS7 padding, so the encrypted key's
            // length rounds up to a multiple of 8.
            byte[] shrouded = Der(0x30, Der(0x30, Hex("060A2A864886F70D010C0103"), Der(0x30, Der(4, salt), one)), Der(4, des.CreateEncryptor().TransformFinalBlock(pkcs8, 0, pkcs8.Length)));
            byte[] bags = Der(0x30, Der(0x30, Hex("060B2A864886F70D010C0A0102"), Der(0xA0, shrouded)),
                Der(0x30, Hex("060B2A864886F70D010C0A0103"), Der(0xA0, Der(0x30, Hex("060A2A864886F70D01091601"), Der(0xA0, Der(4, cert))))));
            byte[] data = Hex("06092A864886F70D010701");
            byte[] safe = Der(0x30, Der(0x30, data, Der(0xA0, Der(4, bags))));
            // The MAC covers exactly the DER bytes of safe, which go unchanged into the outer
            // content below; any re-encoding would break it.
            byte[] mac = new HMACSHA1(Kdf(3, salt, 20)).ComputeHash(safe);
            // PFX version 3, then the content, then MacData: the digest algorithm with the MAC,
            // the salt and the iteration count.
            return Der(0x30, Int(new byte[] { 3 }), Der(0x30, data, Der(0xA0, Der(4, safe))),
                Der(0x30, Der(0x30, Der(0x30, Hex("06052B0E03021A0500")), Der(4, mac)), Der(4, salt), one));
        }

        // PKCS#12 key derivation (RFC 7292 B.2), SHA-1, empty password, one iteration.
        private static byte[] Kdf(byte id, byte[] salt, int n)
        {
            byte[] x = new byte[128], r = new byte[0];
            for (int i = 0; i < 64; i++) x[i] = salt[i % salt.Length];
            while (r.Length < n)
            {
                // Each round hashes 64 copies of id followed by all 128 bytes of x.
                byte[] a = SHA1.Create().ComputeHash(Enumerable.Repeat(id, 64).Concat(x).ToArray());
                r = r.Concat(a).ToArray();
                // Adds the hash, repeated over 64 bytes, plus 1 into each 64-byte half of x as
                // big-endian numbers, with the carry kept in c, so the next round hashes different
                // input.
                for (int j = 0; j < 128; j += 64)
                    for (int i = 63, c = 1; i >= 0; i--, c >>= 8) { c += x[j + i] + a[i % 20]; x[j + i] = (byte)c; }
            }
            // Example: n = 24 takes two 20-byte rounds (40 bytes) and keeps the first 24; n = 8 or
            // n = 20 needs one round.
            return r.Take(n).ToArray();
        }

        private static byte[] Der(int tag, params byte[][] parts)
        {
            byte[] c = parts.SelectMany(p => p).ToArray();
            // Short form below 128; 0x81 plus one byte below 256; otherwise 0x82 plus two bytes,
            // so 300 content bytes give 82 01 2C.
            byte[] len = c.Length < 128 ? new[] { (byte)c.Length } : c.Length < 256 ? new byte[] { 0x81, (byte)c.Length } : new byte[] { 0x82, (byte)(c.Length >> 8), (byte)c.Length };
            return new[] { (byte)tag }.Concat(len).Concat(c).ToArray();
        }

        /// <summary>
        /// Leading zero bytes are dropped but one byte always stays, so {0, 0} becomes {0}. A set
        /// top bit gets a zero prefixed to keep the value positive: {0x80} encodes as 02 02 00 80.
        /// </summary>
        private static byte[] Int(byte[] v)
        {
            v = v.SkipWhile((b, i) => b == 0 && i < v.Length - 1).ToArray(); // DER integers are minimal
            return Der(2, v[0] >= 0x80 ? new byte[1].Concat(v).ToArray() : v);
        }

        private static byte[] Hex(string h) => Enumerable.Range(0, h.Length / 2).Select(i => Convert.ToByte(h.Substring(i * 2, 2), 16)).ToArray();
    }
}
