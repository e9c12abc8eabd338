/*
 * Provides two pairs of reversible string transforms. The instance pair XORs each character with a
 * repeating key and, for even lengths, reverses each half. The static pair runs TripleDES with a
 * fixed Base64 key and IV and exchanges the ciphertext as Base64 text.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO;

namespace BelleRia
{
	/// <summary>
	/// 用字符串进行加密
	/// </summary>
	public class PropertyHelp
	{
		#region 从字符串加密解密
		/// <summary>
		/// 从字符串加密解密
		/// </summary>
		/// <param name="PlainStr"></param>
		/// <param name="KeyStr"></param>
		internal string EncryptStr(string PlainStr ,string KeyStr)
		{
			char [] m = PlainStr.ToCharArray();
			int lenght = m.Length;
			char [] keyarray = KeyStr.ToCharArray();
			char [] temparray = new char[lenght];
			char [] resultarray = new char[lenght];
			int i = 0;
			int j = 0;
			while (i < lenght)
			{
				// The key repeats: with a 3-character key, character 4 uses key[1]. An empty key
				// throws as soon as the text is non-empty.
				temparray[i] = System.Convert.ToChar( (int)m[i] ^ (int)keyarray[j]);
				j++;
				if(j == keyarray.Length) j = 0;
				i ++;
			}

			// For even lengths each half is reversed, so "abcd" becomes "badc". Odd lengths keep
			// their order. The swap is its own inverse.
			if(lenght%2 == 0)
			{
				int midpos = lenght/2;
				i = 0;
				while(i < midpos)
				{
					resultarray[i] = temparray[midpos - i - 1] ;
					resultarray[midpos + i] = temparray[midpos + midpos - i - 1] ;
					i ++;
				}
			}
			else
			{
				Array.Copy(temparray, resultarray, lenght);
			}
			return new string(resultarray);
		}
		internal string DecryptStr(string PlainStr, string KeyStr)
		{
			char [] m = PlainStr.ToCharArray();
			int lenght = m.Length;
			char [] keyarray = KeyStr.ToCharArray();
			char [] temparray = new char[lenght];
			char [] resultarray = new char[lenght];
			int i = 0;
			int j = 0;
			// Undoes the half reversal first, then repeats the same XOR, reversing EncryptStr step
			// by step.
			if(lenght%2 == 0)
			{
				int midpos = lenght/2;
				i = 0;
				while(i < midpos)
				{
					temparray[i] = m[midpos - i - 1] ;
					temparray[midpos + i] = m[midpos + midpos - i - 1] ;
					i ++;
				}
			}
			else
			{
				Array.Copy(m, temparray, lenght);
			}
			i = 0;

			while (i < lenght)
			{
				resultarray[i] = System.Convert.ToChar((int)temparray[i] ^ (int)keyarray[j]);
				j++;
				if(j == keyarray.Length) j = 0;
				i ++;
			}
	
			return new string(resultarray);
		}
		#endregion

		#region 从密钥加密解密
		private const string KEY_64 = "YOUR_BASE64_TRIPLEDES_KEY";
		private const string IV_64 = "YOUR_BASE64_IV";

		public static string EncryptText(string Data)
		{
			byte[] key = Convert.FromBase64String(KEY_64); 
			byte[] IV = Convert.FromBase64String(IV_64); 
			MemoryStream ms = new MemoryStream(); 
			// StreamWriter encodes the text as UTF-8 before encryption.
			CryptoStream cs = new CryptoStream(ms, new TripleDESCryptoServiceProvider().CreateEncryptor(key, IV), CryptoStreamMode.Write); 
			StreamWriter sw = new StreamWriter(cs); 
			sw.Write(Data); 
			sw.Flush(); 
			// FlushFinalBlock writes the padded last block; without it the ciphertext would be cut
			// short.
			cs.FlushFinalBlock(); 
			sw.Flush();
			// GetBuffer can be longer than the data written, so only ms.Length bytes are encoded.
			return Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length); 
		}

		public static string DecryptText(string Data)
		{
            try
            {
                if (Data != null)
                {
                    byte[] key = Convert.FromBase64String(KEY_64);
                    byte[] IV = Convert.FromBase64String(IV_64);

                    byte[] encryptedData;
                    encryptedData = Convert.FromBase64String(Data);
                    MemoryStream ms = new MemoryStream(encryptedData);
                    CryptoStream cs = new CryptoStream(ms, new TripleDESCryptoServiceProvider().CreateDecryptor(key, IV), CryptoStreamMode.Read);
                    StreamReader sr = new StreamReader(cs);
                    String decryptedString = sr.ReadToEnd();
                    sr.Close();
                    cs.Close();
                    ms.Close();
                    return decryptedString;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                // Any failure, such as non-Base64 input or a wrong padding, returns the input
                // unchanged, so plain text passes through.
                return Data;
            }
		}
		#endregion
	}
}
