/*
 * Encrypts text to a Base64 string and back with the fixed key. Encrypt turns the text into UTF-8,
 * pads it, runs EncryptBlock in place on each 8-byte block and encodes the array. Decrypt undoes
 * these steps in reverse order, and both sides split blocks with the same big-endian ReadUInt and
 * WriteUInt.
 */
using System;
using System.Text;

/// <summary>
/// Tiny Encryption Algorithm (32 rounds, 64-bit blocks, 128-bit key) over text: UTF-8 bytes padded
/// with PKCS#7 to whole blocks, each block encrypted on its own, the result written as Base64.
/// The key is fixed; changing it makes every saved value unreadable.
/// </summary>
public static class TEA
{
    private const uint Delta = 0x9E3779B9;
    private const int Rounds = 32;
    private const int BlockSize = 8;

    private static readonly uint[] key = { 0x5A4D4331, 0x2F7E19C3, 0x8B0D4E62, 0xC1F3A957 };

    public static string Encrypt(string text)
    {
        byte[] plain = Encoding.UTF8.GetBytes(text);
        // PKCS#7: always 1..8 bytes of padding, each holding the pad length.
        int padLen = BlockSize - plain.Length % BlockSize;
        // A 5-byte text gives padLen 3 and an 8-byte array. An 8-byte text gives padLen 8 and a
        // whole extra block of 16 bytes, so the last byte always holds the pad length.
        byte[] data = new byte[plain.Length + padLen];
        Array.Copy(plain, data, plain.Length);
        for (int i = plain.Length; i < data.Length; i++)
        {
            data[i] = (byte) padLen;
        }

        for (int offset = 0; offset < data.Length; offset += BlockSize)
        {
            uint v0 = ReadUInt(data, offset);
            uint v1 = ReadUInt(data, offset + 4);
            EncryptBlock(ref v0, ref v1);
            WriteUInt(data, offset, v0);
            WriteUInt(data, offset + 4, v1);
        }

        return Convert.ToBase64String(data);
    }

    public static string Decrypt(string cipherText)
    {
        byte[] data = Convert.FromBase64String(cipherText);

        // Only whole 8-byte blocks are decrypted; a trailing partial block is left as it is.
        for (int offset = 0; offset + BlockSize <= data.Length; offset += BlockSize)
        {
            uint v0 = ReadUInt(data, offset);
            uint v1 = ReadUInt(data, offset + 4);
            DecryptBlock(ref v0, ref v1);
            WriteUInt(data, offset, v0);
            WriteUInt(data, offset + 4, v1);
        }

        // The last decrypted byte is read as the pad length, and that many bytes are dropped
        // before decoding.
        int padLen = data[data.Length - 1];
        return Encoding.UTF8.GetString(data, 0, data.Length - padLen);
    }

    private static void EncryptBlock(ref uint v0, ref uint v1)
    {
        uint sum = 0;
        // unchecked lets the additions wrap modulo 2^32, which the round arithmetic relies on.
        unchecked
        {
            for (int i = 0; i < Rounds; i++)
            {
                sum += Delta;
                v0 += ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
                v1 += ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
            }
        }
    }

    private static void DecryptBlock(ref uint v0, ref uint v1)
    {
        unchecked
        {
            // Starts from the sum EncryptBlock reaches after its last round (Delta times 32,
            // wrapped). It then undoes the rounds in reverse, v1 before v0, subtracting where
            // encryption added.
            uint sum = Delta * (uint) Rounds;
            for (int i = 0; i < Rounds; i++)
            {
                v1 -= ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
                v0 -= ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
                sum -= Delta;
            }
        }
    }

    private static uint ReadUInt(byte[] data, int offset)
    {
        // Reads four bytes big-endian, so bytes 01 02 03 04 give 0x01020304.
        return ((uint) data[offset] << 24) | ((uint) data[offset + 1] << 16)
            | ((uint) data[offset + 2] << 8) | data[offset + 3];
    }

    private static void WriteUInt(byte[] data, int offset, uint value)
    {
        data[offset] = (byte) (value >> 24);
        data[offset + 1] = (byte) (value >> 16);
        data[offset + 2] = (byte) (value >> 8);
        data[offset + 3] = (byte) value;
    }
}
