using System;
using System.Numerics;

/// <summary>
/// 64-bit Diffie-Hellman key exchange of the socket handshake: P is the largest 64-bit prime, G is 5.
/// </summary>
public static class DH64
{
    private const ulong P = 0xffffffffffffffc5UL;
    private const ulong G = 5;

    /// <summary>
    /// A private key from the seed and its public key G^priv mod P.
    /// </summary>
    public static void KeyPair(int seed, out ulong privateKey, out ulong publicKey)
    {
        Random random = new Random(seed);
        byte[] bytes = new byte[8];
        do
        {
            random.NextBytes(bytes);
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
