/*
 * Turns strings, files and byte arrays into lowercase hexadecimal digests using MD5 or SHA-1. Each
 * byte is formatted in base 16 and padded to two digits, so 0x0A becomes "0a". The whole string is
 * then left-padded with zeros to 32 characters.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace SHA1
{
	/// <summary>
	/// HashFx 的摘要描述。
	/// </summary>
	public class HashFx
	{
		public HashFx()
		{		}

		public string encryptString(string strToEncrypt)
		{
			UTF8Encoding ue = new UTF8Encoding();
			byte[] bytes = ue.GetBytes(strToEncrypt);
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(bytes);
			string hs = "";
			for (int i = 0; i < hashBytes.Length; i++)
			{
				hs = hs + System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
			}
			// An MD5 digest has 16 bytes, which already gives 32 characters, so this padding adds
			// nothing.
			return hs.PadLeft(32, '0');
		}

		/// <summary>
		/// Algorithm 1 selects SHA-1, whose 20 bytes give 40 characters, so the padding has no
		/// effect. Any other value falls back to MD5.
		/// </summary>
		public string encryptString(string strToEncryp, int Algorithm)
		{
			if (Algorithm == 1)
			{
				UTF8Encoding ue = new UTF8Encoding();
				byte[] bytes = ue.GetBytes(strToEncryp);
				new MD5CryptoServiceProvider();
				SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
				byte[] hashBytes = sha.ComputeHash(bytes);
				string hs = "";
				for (int i = 0; i < hashBytes.Length; i++)
				{
					hs = hs + System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
				}
				return hs.PadLeft(32, '0');
			}
			else
			{
				return this.encryptString(strToEncryp);
			}
		}

		/// <summary>
		/// Only hex-encodes the bytes, without hashing. For input {0x0A, 0xFF}, "0aff" is padded
		/// with 28 leading zeros.
		/// </summary>
		public string encryptString(byte[] RawStringBytes)
		{
			string hs = "";
			for (int i = 0; i < RawStringBytes.Length; i++)
			{
				hs = hs + System.Convert.ToString(RawStringBytes[i], 16).PadLeft(2, '0');
			}
			return hs.PadLeft(32, '0');
		}


		public string Md5File(string filepath)
		{
			// The whole file is read into memory with a single Read call and hashed with MD5
			// through HashByte.
			FileStream fs = new FileStream(filepath, FileMode.Open);
			byte[] bytes = new byte[fs.Length];
			fs.Read(bytes, 0, System.Convert.ToInt32(fs.Length.ToString()));
			byte[] hashBytes = this.HashByte(bytes);
			string hs = "";
			for (int i = 0; i < hashBytes.Length; i++)
			{
				hs = hs + System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
			}
			fs.Close();
			return hs.PadLeft(32, '0');

		}


		public byte[] HashByte(byte[] bytes)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(bytes);
			return hashBytes;
		}

		/// <summary>
		/// 0 selects MD5 and 1 selects SHA-1; any other value returns null.
		/// </summary>
		public byte[] HashByte(byte[] bytes, int Algorithm)
		{
			byte[] hashBytes = null;
			if (Algorithm == 0)
			{
				MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
				hashBytes = md5.ComputeHash(bytes);
			}
			else if (Algorithm == 1)
			{
				SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
				hashBytes = sha.ComputeHash( bytes );
			}
			else
			{
				return null;
			}
			return hashBytes;

		}

	}
}
