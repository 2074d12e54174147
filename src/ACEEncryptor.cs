/*
 * Scrambles text by XOR-ing each character with the shared key. Running EncryptDecrypt twice with
 * the same key gives back the original string.
 */
using UnityEngine;
using System.Text;

public static class ACEEncryptor {

    public static int key = 129;
    
    /// <summary>
    /// Earthly absolutely simple thing. Do XOR cipher to given string
    /// </summary>
    /// <returns>Encrypted string</returns>
    /// <param name="textToEncrypt">Text to encrypt</param>    
    public static string EncryptDecrypt(string textToEncrypt)
    {
        StringBuilder sb = new StringBuilder(textToEncrypt);
        StringBuilder result = new StringBuilder(textToEncrypt.Length);

        char c;
        for (int i = 0; i < textToEncrypt.Length; i++)
        {
            c = sb[i];
            // For example, 'A' (65) XOR 129 gives 192, and 192 XOR 129 gives 65 again.
            c = (char)(c ^ key);
            result.Append(c);
        }

        return result.ToString();
    }
}
