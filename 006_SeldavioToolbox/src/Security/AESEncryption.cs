/*
 * Encrypts byte arrays with AES under a key taken from a Guid, storing a SHA-256 hash of the
 * plaintext beside the ciphertext so Decrypt can check the result and return a failed TryResult
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Toolbox.Security
{
	public sealed class AESEncryption
	{
		private readonly byte[] key;
		private static readonly ILogger logger = Logger.GetLogger<AESEncryption>();

		public AESEncryption(Guid key)
		{
			// A Guid gives 16 bytes, so AES runs with a 128-bit key.
			this.key = key.ToByteArray();
		}

		public byte[] Encrypt(byte[] data)
		{
			if (data == null)
			{
				data = new byte[0];
			}

			// Guid.NewGuid gives the 16 bytes AES needs as an IV, new on each call.
			byte[] iv = Guid.NewGuid().ToByteArray();
			byte[] hash = Sha256Hash.GetHashData(data);
			using (Aes aes = Aes.Create())
			{
				using (ICryptoTransform encryptor = aes.CreateEncryptor(key, iv))
				{
					// Section order is the format Decrypt reads back: 0 is the IV, 1 the plaintext
					// hash, 2 the ciphertext.
					List<byte[]> result = new List<byte[]>
					{
						iv,
						hash,
						encryptor.TransformFinalBlock(data, 0, data.Length),
					};

					return BinarySerializer.Merge(result);
				}
			}
		}

		public ITryResult<byte[]> Decrypt(byte[] data)
		{
			try
			{
				IReadOnlyList<byte[]> sections = BinarySerializer.Split(data);
				using (Aes aes = Aes.Create())
				{
					using (ICryptoTransform decryptor = aes.CreateDecryptor(key, sections[0]))
					{
						byte[] decryptedData = decryptor.TransformFinalBlock(sections[2], 0, sections[2].Length);
						byte[] Hash = Sha256Hash.GetHashData(decryptedData);
						if (ByteArrayComparer.Instance.Equals(Hash, sections[1]))
						{
							return TryResult<byte[]>.GetSuccess(decryptedData);
						}
					}
				}
			}
			catch(Exception e)
			{
				logger.Error(e);
			}

			return TryResult<byte[]>.Fail;
		}
	}
}
