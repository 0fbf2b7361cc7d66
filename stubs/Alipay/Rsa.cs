// RSA signing for the Alipay.F2FPay stand-in: keys as Base64 DER without PEM lines (a PKCS#1 or PKCS#8 private key,
// a SubjectPublicKeyInfo public key), as the Alipay key tools give them.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Alipay.F2FPay
{
    internal static class Rsa
    {
        public static byte[] Sign(byte[] data, string privateKey, string signType)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(PrivateKey(Convert.FromBase64String(privateKey)));
                return rsa.SignData(data, signType == "RSA2" ? (object)new SHA256CryptoServiceProvider() : new SHA1CryptoServiceProvider());
            }
        }

        public static bool Verify(byte[] data, byte[] sign, string publicKey, string signType)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(PublicKey(Convert.FromBase64String(publicKey)));
                return rsa.VerifyData(data, signType == "RSA2" ? (object)new SHA256CryptoServiceProvider() : new SHA1CryptoServiceProvider(), sign);
            }
        }

        private static RSAParameters PrivateKey(byte[] der)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(der));
            Seq(r);
            Int(r); // version
            if (r.PeekChar() == 0x30) // PKCS#8: AlgorithmIdentifier, then the PKCS#1 key in an OCTET STRING
            {
                Skip(r);
                r.ReadByte(); Len(r);
                return PrivateKey(r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position)));
            }
            RSAParameters p = new RSAParameters { Modulus = Int(r), Exponent = Int(r), D = Int(r), P = Int(r), Q = Int(r), DP = Int(r), DQ = Int(r), InverseQ = Int(r) };
            int size = p.Modulus.Length;
            p.D = Pad(p.D, size); p.P = Pad(p.P, size / 2); p.Q = Pad(p.Q, size / 2); p.DP = Pad(p.DP, size / 2); p.DQ = Pad(p.DQ, size / 2); p.InverseQ = Pad(p.InverseQ, size / 2);
            return p;
        }

        private static RSAParameters PublicKey(byte[] der)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(der));
            Seq(r);
            if (r.PeekChar() == 0x30) // SubjectPublicKeyInfo: AlgorithmIdentifier, BIT STRING holding RSAPublicKey
            {
                Skip(r);
                r.ReadByte(); Len(r); r.ReadByte();
                Seq(r);
            }
            return new RSAParameters { Modulus = Int(r), Exponent = Int(r) };
        }

        private static void Seq(BinaryReader r) { if (r.ReadByte() != 0x30) throw new CryptographicException("密钥格式错误"); Len(r); }

        private static void Skip(BinaryReader r) { r.ReadByte(); r.ReadBytes(Len(r)); }

        private static int Len(BinaryReader r)
        {
            int b = r.ReadByte();
            if (b < 0x80) return b;
            int n = 0;
            for (int i = 0; i < (b & 0x7f); i++) n = (n << 8) | r.ReadByte();
            return n;
        }

        private static byte[] Int(BinaryReader r)
        {
            if (r.ReadByte() != 0x02) throw new CryptographicException("密钥格式错误");
            byte[] v = r.ReadBytes(Len(r));
            int i = 0;
            while (i < v.Length - 1 && v[i] == 0) i++;
            byte[] t = new byte[v.Length - i];
            Array.Copy(v, i, t, 0, t.Length);
            return t;
        }

        private static byte[] Pad(byte[] v, int size)
        {
            if (v.Length >= size) return v;
            byte[] t = new byte[size];
            Array.Copy(v, 0, t, size - v.Length, v.Length);
            return t;
        }
    }
}
