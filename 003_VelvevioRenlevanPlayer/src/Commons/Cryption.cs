/*
 * Encrypts and decrypts with AES-128 in CBC mode with PKCS7 padding, passing inputs and outputs
 * through a nested CryptionArgs object. Crypt writes a file laid out as 16 key bytes, 16 IV bytes,
 * then ciphertext, and Decrypt reads that same layout back. DecriptForByte instead takes an
 * in-memory blob of 16 IV bytes plus ciphertext, uses the key from args.Key, and returns plain
 * text in DecodedData. CreateIv and CreateKey build 16-character strings from a fixed prefix and
 * today's date.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Velvevio.Renlevan.Player.Commons
{
	public class Cryption
	{
		public Cryption()
		{
		}

		/// <summary>
		/// file Encrypt
		/// </summary>
		/// <param name="args">crypt Arguments</param>
		/// <returns>処理結果</returns>
		public bool Crypt(CryptionArgs args)
		{

			Byte[] buf = new byte[4096];
			int len = 0;

			using (FileStream fsoutput = new FileStream(args.OutputFilePaht, FileMode.Create, FileAccess.Write))
			{
				if (args.Algorithm == CryptionAlgorithm.AES)
				{
					using (AesManaged aes = new AesManaged())
					{
						aes.BlockSize = 128;
						aes.KeySize = 128;
						aes.Mode = CipherMode.CBC;
						aes.Padding = PaddingMode.PKCS7;
						// Key and IV are the ASCII bytes of the strings; 16 characters each match
						// the 128-bit sizes set above, and a length AES rejects makes the setter
						// throw, uncaught here.
						aes.Key = Encoding.ASCII.GetBytes(args.Key);
						aes.IV = Encoding.ASCII.GetBytes(args.Iv);
						ICryptoTransform encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
						// The header bytes go straight to fsoutput before anything passes through
						// the CryptoStream, so they precede the ciphertext unencrypted; disposing
						// the CryptoStream flushes the final padded block.
						using (CryptoStream cse = new CryptoStream(fsoutput, encrypt, CryptoStreamMode.Write))
						{
							//write key
							fsoutput.Write(aes.Key, 0, 16);
							//write iv
							fsoutput.Write(aes.IV, 0, 16);

							//write body
							using (FileStream fsy = new FileStream(args.InputFilePath, FileMode.Open, FileAccess.Read))
							{
								// Copies the input in 4096-byte chunks; a 10000-byte file is read
								// as 4096, 4096 and 1808.
								while ((len = fsy.Read(buf, 0, 4096)) > 0)
								{
									cse.Write(buf, 0, len);
								}
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// file Decrypt
		/// </summary>
		/// <param name="args">crypt Arguments</param>
		/// <returns>処理結果</returns>
		public bool Decrypt(CryptionArgs args)
		{
			Byte[] buf = new byte[4096];
			int len = 0;

			{
				//prepare file
				string oPath = args.OutputFilePaht;

				if (args.Algorithm == CryptionAlgorithm.AES)
				{
					using (FileStream foutput = new FileStream(oPath, FileMode.Create, FileAccess.Write))
					{
						//prepare input stream
						using (FileStream fsinput = new FileStream(args.InputFilePath, FileMode.Open, FileAccess.Read))
						{
							using (AesManaged aes = new AesManaged())
							{
								aes.BlockSize = 128;
								aes.KeySize = 128;
								aes.Mode = CipherMode.CBC;
								aes.Padding = PaddingMode.PKCS7;
								//read key
								Byte[] keyarray = new Byte[16];
								// The key and IV come from the file's first 32 bytes rather than
								// from args, and the decryptor then reads the stream from position
								// 32 onward.
								fsinput.Read(keyarray, 0, 16);
								//read iv
								Byte[] IVarray = new Byte[16];
								fsinput.Read(IVarray, 0, 16);
								aes.Key = keyarray;
								aes.IV = IVarray;

								ICryptoTransform decrypt = aes.CreateDecryptor(aes.Key, aes.IV);
								using (CryptoStream csd = new CryptoStream(fsinput, decrypt, CryptoStreamMode.Read))
								{
									while ((len = csd.Read(buf, 0, 4096)) > 0)
									{
										foutput.Write(buf, 0, len);
									}
								}
							}
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// データ復号
		/// </summary>
		/// <param name="args">復号化パラメータ</param>
		/// <returns>処理結果</returns>
		public bool DecriptForByte(CryptionArgs args)
		{
            String body = string.Empty;
			if (args.Algorithm == CryptionAlgorithm.AES)
			{
				try
				{
					using (MemoryStream ms = new MemoryStream((byte[])args.EncryptedData))
					{
						using (AesManaged aes = new AesManaged())
						{
							aes.BlockSize = 128;
							aes.KeySize = 128;
							aes.Mode = CipherMode.CBC;
							aes.Padding = PaddingMode.PKCS7;
							//read iv
							byte[] ivarray = new byte[16];
							ms.Read(ivarray, 0, 16);
							aes.IV = ivarray;
							//read key
							aes.Key = System.Text.Encoding.UTF8.GetBytes(args.Key);
							ICryptoTransform decrypt = aes.CreateDecryptor(aes.Key, aes.IV);
							
							// Everything after the IV is ciphertext: a 48-byte blob gives 16 IV
							// bytes and a 32-byte body of two blocks. A blob shorter than 16 bytes
							// makes the size negative, which throws and lands in the catch below.
							byte[] bodyarray = new byte[(int)ms.Length - 16];
							ms.Read(bodyarray, 0, (int)ms.Length - 16);
							using (MemoryStream mor = new MemoryStream(bodyarray))
							{
								using (CryptoStream cs = new CryptoStream(mor, decrypt, CryptoStreamMode.Read))
								{
									// The decrypted bytes are read as text by StreamReader, which
									// assumes UTF-8 unless a byte order mark says otherwise.
									using (StreamReader sr = new StreamReader(cs))
									{
										body = sr.ReadToEnd();
									}
								}
							}
						}
					}
					args.DecodedData = body;
				}
				catch
				{
					// Any failure, including a key of a length AES rejects, leaves DecodedData
					// empty and returns false; for a non-AES algorithm the method returns true
					// without setting DecodedData.
					args.DecodedData = string.Empty;
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 暗号化IVを生成する
		/// </summary>
		public string CreateIv(string path)
		{
            String iv = "IV_PART_";
			try
			{
				// Eight yyyyMMdd digits after the eight-character prefix give 16 characters, the
				// AES block size in bytes once encoded as ASCII.
				iv += System.DateTime.Today.ToString("yyyyMMdd");
			}
			catch(Exception e)
			{
				System.Console.WriteLine(e.Message);
			}
			return iv;
		}

		/// <summary>
		/// 暗号化KEYを生成する
		/// </summary>
		public string CreateKey(string path)
		{
            String key = "KEY_PART";
			try
			{
				// Same construction as CreateIv: an eight-character prefix plus eight date digits
				// makes a 16-byte ASCII key.
				key += System.DateTime.Today.ToString("yyyyMMdd");
			}
			catch (Exception e)
			{
				System.Console.WriteLine(e.Message);
			}
			return key;
		}

		/// <summary>
		/// Crypto Algorithms
		/// </summary>
		public enum CryptionAlgorithm
		{
			AES,
		}

		/// <summary>
		/// Crypto Argument Class
		/// </summary>
		public class CryptionArgs
		{
			public CryptionArgs()
			{
				Key = string.Empty;
				Iv = string.Empty;
				InputFilePath = string.Empty;
				OutputFilePaht = string.Empty;
			}
			//Encript Algorithm
			public CryptionAlgorithm Algorithm { get; set; }
			//Encript Key
			public string Key { get; set; }
			//Encript Initialization Vector
			public string Iv { get; set; }
			//Encript Input File Path
			public string InputFilePath { get; set; }
			//Encript Output File Path
			public string OutputFilePaht { get; set; }
			//Encripts Data
			public object EncryptedData { get; set; }
			//Decoded Data
			public object DecodedData { get; set; }
		}
	}
}
