using System;
using System.Numerics;
using System.Security.Cryptography;

/// <summary>
/// 64-bit Diffie-Hellman key exchange of the socket handshake: P is the largest 64-bit prime, G is 5.
/// </summary>
public static class DH64
{
    private const ulong P = 0xffffffffffffffc5UL;
    private const ulong G = 5;

    /// <summary>
    /// A private key from the system's cryptographic random source and its public key G^priv mod P.
    /// </summary>
    public static void KeyPair(out ulong privateKey, out ulong publicKey)
    {
        byte[] bytes = new byte[8];
        do
        {
            RandomNumberGenerator.Fill(bytes);
            privateKey = BitConverter.ToUInt64(bytes, 0);
        } while (privateKey == 0);
        publicKey = PowMod(G, privateKey);
    }

    /// <summary>
    /// The shared secret: the other side's public key to the power of our private key, mod P.
    /// </summary>
    public static ulong Secret(ulong privateKey, ulong otherPublicKey)
    {
        return PowMod(otherPublicKey, privateKey);
    }

    private static ulong PowMod(ulong value, ulong exponent)
    {
        return (ulong)BigInteger.ModPow(value, exponent, P);
    }
}
