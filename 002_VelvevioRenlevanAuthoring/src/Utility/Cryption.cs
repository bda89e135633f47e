/*
 * Encrypts and decrypts with AES-128 in CBC mode with PKCS7 padding, set up the same way in each
 * method, and passes inputs and results through a CryptionArgs object. Crypt writes a file laid
 * out as the 16 key bytes, then the 16 IV bytes, then the ciphertext. Decrypt reads back exactly
 * that layout and takes the key and IV from the file, not from the arguments. DecriptForByte works
 * on an in-memory buffer that starts with the 16 IV bytes, takes the key from CryptionArgs.Key and
 * stores the text in DecodedData. CreateKey and CreateIv build 16-character strings for Crypt's
 * key and IV.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Velvevio.Renlevan.Authoring.Utility
{    
	/// <summary>
	/// CryptionクラスはAESで暗号化する共通関数
	/// </summary>
	public class Cryption
	{
		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Cryption()
		{
		}
		#endregion

		#region 公開メソッド
		/// <summary>
		/// 暗号化を行う
		/// </summary>
		/// <param name="args">アルゴリズム、キー、Iv、入出力ファイル(ディレクトリ)のプロパティを持つ暗号用の引数</param>
		/// <returns>暗号化を途中でキャンセルしていなければ、trueを返す</returns>
		public bool Crypt(CryptionArgs args)
		{
			int len;
			// Data moves in 4096-byte chunks, and len holds the count actually read, so a short
			// final chunk is written without leftover buffer bytes.
			byte[] bufferBlock = new byte [4096];
			using (FileStream writer = new FileStream(args.OutputFilePaht, FileMode.Create, FileAccess.Write))
			{
				// For an algorithm other than AES the output file is still created, and left empty
				// because FileMode.Create truncates it, and the method returns true.
				if (args.Algorithm == Cryption.CryptionAlgorithm.AES)
				{
					// アルゴリズム作成// 2020.07.31 Update START
					using (AesManaged algorithm = new AesManaged())
					{
						algorithm.BlockSize = 128;
						algorithm.KeySize = 128;
						algorithm.Mode = CipherMode.CBC;
						algorithm.Padding = PaddingMode.PKCS7;
						// Key and IV are the ASCII bytes of the strings. The IV must be exactly 16
						// bytes or the assignment throws. Only the first 16 key bytes are written
						// to the header that Decrypt reads back, so the key should also be 16
						// ASCII characters; CreateKey gives 8 + 8 = 16.
						algorithm.Key = System.Text.Encoding.ASCII.GetBytes(args.Key);
						algorithm.IV = System.Text.Encoding.ASCII.GetBytes(args.Iv);

						// 暗号化データを出力ストリームに書き込み
						ICryptoTransform encryptor = algorithm.CreateEncryptor(algorithm.Key, algorithm.IV);
						// The CryptoStream wraps writer, so the header bytes written directly to
						// writer next come before any ciphertext. Disposing the CryptoStream
						// flushes the final padded block.
						using (CryptoStream crypto = new CryptoStream(writer, encryptor, CryptoStreamMode.Write))
						{
							// ファイルの先頭にキー、ＩＶを埋め込む
							writer.Write(algorithm.Key, 0, 16);
							writer.Write(algorithm.IV, 0, 16);

							// 入力ファイルの読み込み
							using (FileStream reader = new FileStream(args.InputFilePath, FileMode.Open, FileAccess.Read))
							{
								while ((len = reader.Read(bufferBlock, 0, 4096)) > 0)
								{
									crypto.Write(bufferBlock, 0, len);
								}
							}
						}
					}//using (AesManaged algorithm = new AesManaged())
					// 2020.07.31 Update END
				}//if (args.Algorithm == Cryption.CryptionAlgorithm.AES)
			}
			// Returns true on every path that does not throw; I/O and cryptographic errors reach
			// the caller.
			return true;
		}

		/// <summary>
		/// 復号化を行う
		/// </summary>
		/// <param name="args">アルゴリズム・キー・Iv・入出力ファイル(ディレクトリ)のプロパティを持つ暗号用の引数</param>
		/// <returns>復号化を途中でキャンセルしていなければ、trueを返す</returns>
		public bool Decrypt(CryptionArgs args)
		{
			int len;
			byte[] bufferBlock = new byte[4096];
			string output = args.OutputFilePaht;

			// Unlike Crypt, nothing is opened when the algorithm is not AES.
			if (args.Algorithm == Cryption.CryptionAlgorithm.AES)
			{
				// The output file is created and truncated before the input is opened, so it
				// exists, empty, even if opening the input throws.
				using (FileStream writer = new FileStream(output, FileMode.Create, FileAccess.Write))
				using (FileStream reader = new FileStream(args.InputFilePath, FileMode.Open, FileAccess.Read))
				{
					// イミテーション暗号化
					using (AesManaged algorithm = new AesManaged())
					{
							algorithm.BlockSize = 128;
							algorithm.KeySize = 128;
							algorithm.Mode = CipherMode.CBC;
							algorithm.Padding = PaddingMode.PKCS7;

						// リーダー先頭の16バイトはキー、次の16バイトはIV
						byte[] key = new byte[16];
						// The key stored in the file is used; args.Key and args.Iv are not read by
						// this method.
						reader.Read(key, 0, 16);

						byte[] iv = new byte[16];
						reader.Read(iv, 0, 16);

						algorithm.Key = key;
						algorithm.IV = iv;

						// 出力ストリームに復号化したデータを書き出す
						ICryptoTransform decryptor = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV);
						// The reader is already past the 32 header bytes, so only ciphertext
						// reaches the decryptor.
						using (CryptoStream crypto = new CryptoStream(reader, decryptor, CryptoStreamMode.Read))
						{
							while ((len = crypto.Read(bufferBlock, 0, 4096)) > 0)
							{
								writer.Write(bufferBlock, 0, len);
							}
						}//using (CryptoStream crypto = new CryptoStream(reader, decryptor, CryptoStreamMode.Read))	
					}//using (~)
				}
			}//if (args.Algorithm == Cryption.CryptionAlgorithm.AES)
			return true;
		}
		/// <summary>
		/// バイナリデータを復号化して、文字列を取得する
		/// </summary>
		/// <param name="args">アルゴリズム・キー・暗号化データのプロパティを持つ暗号用の引数</param>
		/// <returns>復号化に失敗した場合はfalseを返す</returns>
		public bool DecriptForByte(CryptionArgs args)
		{
			string stringData = string.Empty;

			// When the algorithm is not AES, DecodedData is left untouched and true is still
			// returned.
			if (args.Algorithm == Cryption.CryptionAlgorithm.AES)
			{
				// Any exception clears DecodedData and returns false. Examples are EncryptedData
				// that is not a byte array, a buffer shorter than 16 bytes (the array size below
				// goes negative), or a key whose UTF-8 bytes are not a valid AES length.
				try
				{
					// 暗号化したバイトデータを指定
					using (MemoryStream reader = new MemoryStream((byte[])args.EncryptedData))
					{
						// 復号化アルゴリズム作成
						using (AesManaged algorithm = new AesManaged())
						{
							algorithm.BlockSize = 128;
							algorithm.KeySize = 128;
							algorithm.Mode = CipherMode.CBC;
							algorithm.Padding = PaddingMode.PKCS7;

							// データの先頭から１６バイトはＩＶ
							byte[] iv = new byte[16];
							reader.Read(iv, 0, 16);

							algorithm.IV = iv;

							// The key here is taken as UTF-8, while Crypt takes it as ASCII; the
							// two give the same bytes only for ASCII text.
							algorithm.Key = System.Text.Encoding.UTF8.GetBytes(args.Key);

							// 復号化
							ICryptoTransform decryptor = algorithm.CreateDecryptor(algorithm.Key, algorithm.IV);

							// Everything after the IV is ciphertext; a 48-byte buffer gives 16 IV
							// bytes and 32 ciphertext bytes.
							byte[] datas = new byte[reader.Length - 16];
							reader.Read(datas, 0, (int)reader.Length - 16);

							// 指定ファイルのバイナリデータを読出し
							using (MemoryStream mem = new MemoryStream(datas))
							{
								using (CryptoStream crypto = new CryptoStream(mem, decryptor, CryptoStreamMode.Read))
								{
									// StreamReader decodes the plaintext as UTF-8 unless a byte
									// order mark indicates another encoding.
									using (StreamReader dataRaed = new StreamReader(crypto))
									{
										stringData = dataRaed.ReadToEnd();
									}
								}
							}
						}//using (AesManaged algorithm = new AesManaged()
					}//using (MemoryStream reader = new MemoryStream(args.EncryptedData))
					args.DecodedData = stringData;
				}//try
				catch
				{
					args.DecodedData = string.Empty;
					return false;
				}
			}//if (args.Algorithm == Cryption.CryptionAlgorithm.AES)
			return true;
		}
		/// <summary>
		/// iv文字列を作る
		/// </summary>
		/// <param name="path">ライセンスファイルのパス</param>
		/// <returns>iv文字列</returns>
		public string CreateIv(string path)
		{
			// The 8-character prefix plus today's date as yyyyMMdd gives the 16 characters that
			// Crypt needs for a 128-bit IV, and the value changes with the local date.
			string iv = "IV_PART_";
			try
			{
				iv += DateTime.Today.ToString("yyyyMMdd");
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return iv;
		}
		/// <summary>
		/// キー文字列を作る
		/// </summary>
		/// <param name="path">ライセンスファイルのパス</param>
		/// <returns>キー文字列</returns>
		public string CreateKey(string path)
		{
			// Built the same way as CreateIv: 8 characters plus 8 date digits.
			string key = "KEY_PART";
			try
			{
				key += DateTime.Today.ToString("yyyyMMdd");
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return key;
		}
		#endregion

		#region 内部クラス
		/// <summary>
		/// 暗号用の引数を管理するクラスです。
		/// 暗号・復号時に使用します。
		/// </summary>
		public class CryptionArgs
		{
			#region コンストラクタ
			/// <summary>
			/// コンストラクタ
			/// </summary>
			public CryptionArgs()
			{
				// Paths, key and IV start as empty strings, EncryptedData and DecodedData start as
				// null, and Algorithm starts as AES, the enum's zero value.
				this.Key = string.Empty;
				this.Iv = string.Empty;
				this.InputFilePath = string.Empty;
				this.OutputFilePaht = string.Empty;
			}
			#endregion

			#region プロパティ
			/// <summary>
			/// 暗号化／復号化時に使用する暗号化の種類のプロパティ
			/// </summary>
			public CryptionAlgorithm Algorithm { get; set; }
			/// <summary>
			/// 暗号化／復号化時に使用するキーのプロパティ
			/// </summary>
			public string Key { get; set; }
			/// <summary>
			/// 暗号化／復号化時に使用するＩＶのプロパティ
			/// </summary>
			public string Iv { get; set; }
			/// <summary>
			/// 入力先のパスのプロパティ
			/// </summary>
			public string InputFilePath { get; set; }
			/// <summary>
			/// 出力先のパスのプロパティ
			/// </summary>
			public string OutputFilePaht { get; set; }
			/// <summary>
			/// 暗号化したデータのプロパティ
			/// </summary>
			public object EncryptedData { get; set; }
			/// <summary>
			/// 複号化したデータのプロパティ
			/// </summary>
			public object DecodedData { get; set; }
			#endregion
		}
		#endregion

		#region 必要なenum
		/// <summary>
		/// 暗号化アルゴリズムを指定するenum
		/// </summary>
		public enum CryptionAlgorithm
		{
			/// <summary>
			/// AES is the only member and is also what an unset CryptionAlgorithm holds.
			/// </summary>
			AES = 0,
		}
		#endregion
	}
}
