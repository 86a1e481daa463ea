using CertificateLib;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ZennoZa.Utils
{
	/// <summary>
	/// Encrypts a tender bin into an .etnd and checks an .etnd. Layout: "ETND", GYSBH, XMBH, JMLX
	/// (length-prefixed UTF-8), the AES key and IV wrapped with the encryption certificate's RSA
	/// public key (OAEP), the signer's certificate, the signature, then the AES-CBC data to the end
	/// of the file. The signature (RSA PKCS#1, SHA-256) covers everything before it and the data.
	/// </summary>
	public class EncPack
	{
		private static readonly byte[] Magic = Encoding.ASCII.GetBytes("ETND");

		public string GYSBH { get; set; }//供应商编号
		public string XMBH { get; set; }//项目编号
		public string JMLX { get; set; }//加密类型

		/// <summary>
		/// Writes etndPath from binPath with a fresh AES key; progress runs from 0 to 1. Any
		/// failure, such as a missing certificate or private key, is logged and gives false.
		/// </summary>
		public bool EncryptFile(string binPath, string etndPath, CertificateXClass signCer, CertificateXClass encCer, Action<float> progress)
		{
			try
			{
				progress?.Invoke(0f);
				byte[] key = new byte[32];
				byte[] iv = new byte[16];
				using (var rng = new RNGCryptoServiceProvider())
				{
					rng.GetBytes(key);
					rng.GetBytes(iv);
				}
				byte[] data = new AESUtil(key, iv).Encrypt(File.ReadAllBytes(binPath));
				progress?.Invoke(0.5f);
				byte[] wrapped = encCer.X509.GetRSAPublicKey().Encrypt(key.Concat(iv).ToArray(), RSAEncryptionPadding.OaepSHA1);
				byte[] header;
				using (var ms = new MemoryStream())
				using (var w = new BinaryWriter(ms, Encoding.UTF8))
				{
					w.Write(Magic);
					w.Write(GYSBH ?? "");
					w.Write(XMBH ?? "");
					w.Write(JMLX ?? "");
					w.Write(wrapped.Length);
					w.Write(wrapped);
					w.Write(signCer.X509.RawData.Length);
					w.Write(signCer.X509.RawData);
					w.Flush();
					header = ms.ToArray();
				}
				byte[] signature = signCer.X509.GetRSAPrivateKey().SignHash(Hash(header, 0, header.Length, data, 0), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				progress?.Invoke(0.8f);
				using (var w = new BinaryWriter(File.Create(etndPath)))
				{
					w.Write(header);
					w.Write(signature.Length);
					w.Write(signature);
					w.Write(data);
				}
				progress?.Invoke(1f);
				return true;
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("加密文件失败: " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Reads an .etnd back: true when it is whole and the signature holds for its signer's
		/// certificate; a changed or missing byte gives false.
		/// </summary>
		public bool VerifyEncryptedFile(string etndPath)
		{
			try
			{
				byte[] file = File.ReadAllBytes(etndPath);
				using (var r = new BinaryReader(new MemoryStream(file), Encoding.UTF8))
				{
					if (!r.ReadBytes(Magic.Length).SequenceEqual(Magic))
						return false;
					r.ReadString();
					r.ReadString();
					r.ReadString();
					ReadBlock(r);
					byte[] cert = ReadBlock(r);
					int headerLength = (int)r.BaseStream.Position;
					byte[] signature = ReadBlock(r);
					int dataStart = (int)r.BaseStream.Position;
					int dataLength = file.Length - dataStart;
					if (dataLength == 0 || dataLength % 16 != 0)
						return false;
					byte[] hash = Hash(file, 0, headerLength, file, dataStart);
					return new X509Certificate2(cert).GetRSAPublicKey()
						.VerifyHash(hash, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				}
			}
			catch (Exception ex)
			{
				LogHelper.WriteLog("验证加密文件失败: " + ex.Message);
				return false;
			}
		}

		private static byte[] ReadBlock(BinaryReader r)
		{
			int length = r.ReadInt32();
			if (length < 0 || length > r.BaseStream.Length - r.BaseStream.Position)
				throw new InvalidDataException("文件不完整");
			return r.ReadBytes(length);
		}

		/// <summary>SHA-256 of header[headerOffset..+headerLength] followed by data[dataOffset..].</summary>
		private static byte[] Hash(byte[] header, int headerOffset, int headerLength, byte[] data, int dataOffset)
		{
			using (var sha = SHA256.Create())
			{
				sha.TransformBlock(header, headerOffset, headerLength, null, 0);
				sha.TransformFinalBlock(data, dataOffset, data.Length - dataOffset);
				return sha.Hash;
			}
		}
	}
}
