using System.Security.Cryptography;
using System.IO;

namespace BrineRia
{
	public class StreamDecryptor
	{
		// 从input中magic之后开始读取并输出解密后的文件，写入output当前的位置。
		public byte[] LoadEncryptedStream(byte[] magic, Stream input, Stream output)
		{
			// n bytes magic
			// 16 bytes iv
			// 16 bytes key salt 
			// 32 bytes data secret
			// n bytes data encrypted with secret

			var iv = new byte[16];
			var salt = new byte[16];
			var secret = new byte[32];

            input.Position = magic.Length;

			input.Read(iv, 0, iv.Length);
			input.Read(salt, 0, salt.Length);
			input.Read(secret, 0, secret.Length);

			SymmetricAlgorithm rm = CreateRijndaelAlgorithm(secret, salt);
			rm.IV = iv;
			ICryptoTransform ct = rm.CreateDecryptor();
			CryptoStream cs = new CryptoStream(input, ct, CryptoStreamMode.Read);

			// decryped data
			var bufsize = 65536;
			var buf = new byte[bufsize];
			while (true)
			{
				var len = cs.Read(buf, 0, buf.Length);
				if (len == 0) break;
				output.Write(buf, 0, len);
			}

			return iv;
		}
		private static SymmetricAlgorithm CreateRijndaelAlgorithm(byte[] secret, byte[] salt)
		{
			var passDB = new PasswordDeriveBytes(secret, salt, "SHA256", 1000);

			// Create a Rijndael crypto object
			var rm = Rijndael.Create();
			rm.KeySize = 256;
			rm.Key = passDB.GetBytes(32);
			rm.Padding = PaddingMode.PKCS7;

			return rm;
		}
	}
}
