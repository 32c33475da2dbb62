using System.IO;
using System.Security.Cryptography;

namespace BrineRia
{
	public class StreamEncryptor
	{
		// 读始input到输出output中，大小为 magic + iv 16 bytes + key salt 16 bytes + 32 bytes key + 加密后的数据
		public byte[] SaveEncryptedStream(byte[] magic, Stream input, Stream output)
		{
			// n bytes magic
			// 16 bytes iv
			// 16 bytes key salt 
			// 32 bytes data secret
			// file bytes encrypted with secret

			var iv = new byte[16];
			var salt = new byte[16];
			var secret = new byte[32];

			// 随机数
			using (var rd = RandomNumberGenerator.Create())
			{
				// 生成加密随机参数
				rd.GetBytes(iv);
				rd.GetBytes(salt);
				rd.GetBytes(secret);
			}

			SymmetricAlgorithm rm = CreateRijndaelAlgorithm(secret, salt);
			rm.IV = iv;
			ICryptoTransform ct = rm.CreateEncryptor();
			CryptoStream cs = new CryptoStream(input, ct, CryptoStreamMode.Read);

			output.Write(magic, 0, magic.Length);
			output.Write(iv, 0, iv.Length);
			output.Write(salt, 0, salt.Length);
			output.Write(secret, 0, secret.Length);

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
