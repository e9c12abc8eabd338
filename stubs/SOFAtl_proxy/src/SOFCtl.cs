// Plain stand-in for the signing control's interop types SOFCtl / SOFCtlClass: PKCS#7 sign-and-envelope and unpack with the framework's CMS classes.
using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SOFAtl_proxy
{
    public interface SOFCtl
    {
        bool setTrusts(string trusts);
        bool setDecryptPfx(byte[] pfx, string password);
        bool setSignedPfx(byte[] pfx, string password);
        int validateCert(string cert);
        object signedAndEnveloped(string cert, byte[] data);
        object unpack(byte[] data, out string errCode, out string errMsg, out string errWarn);
    }

    public class SOFCtlClass : SOFCtl
    {
        private string trusts;
        private X509Certificate2 decryptCert;
        private X509Certificate2 signCert;

        public bool setTrusts(string trusts)
        {
            this.trusts = trusts;
            return !string.IsNullOrEmpty(trusts);
        }

        public bool setDecryptPfx(byte[] pfx, string password)
        {
            decryptCert = LoadPfx(pfx, password);
            return decryptCert != null;
        }

        public bool setSignedPfx(byte[] pfx, string password)
        {
            signCert = LoadPfx(pfx, password);
            return signCert != null;
        }

        /// <summary>1 when the certificate (PEM or Base64 text) reads and is within its validity period, else 0.</summary>
        public int validateCert(string cert)
        {
            X509Certificate2 c = ReadCert(cert);
            if (c == null) return 0;
            return DateTime.Now >= c.NotBefore && DateTime.Now <= c.NotAfter ? 1 : 0;
        }

        /// <summary>Signs the data with the signing pfx, then envelopes the signed message to the given certificate.</summary>
        public object signedAndEnveloped(string cert, byte[] data)
        {
            X509Certificate2 receiver = ReadCert(cert);
            if (receiver == null || signCert == null) return null;
            SignedCms signed = new SignedCms(new ContentInfo(data), false);
            signed.ComputeSignature(new CmsSigner(signCert));
            EnvelopedCms enveloped = new EnvelopedCms(new ContentInfo(signed.Encode()));
            enveloped.Encrypt(new CmsRecipient(receiver));
            return enveloped.Encode();
        }

        /// <summary>Opens an enveloped message with the decrypt pfx and checks the signature inside; returns the content.</summary>
        public object unpack(byte[] data, out string errCode, out string errMsg, out string errWarn)
        {
            errCode = "0";
            errMsg = string.Empty;
            errWarn = string.Empty;
            try
            {
                EnvelopedCms enveloped = new EnvelopedCms();
                enveloped.Decode(data);
                enveloped.Decrypt(new X509Certificate2Collection(decryptCert));
                SignedCms signed = new SignedCms();
                signed.Decode(enveloped.ContentInfo.Content);
                signed.CheckSignature(true);
                return signed.ContentInfo.Content;
            }
            catch (Exception ex)
            {
                errCode = "1";
                errMsg = ex.Message;
                return null;
            }
        }

        private static X509Certificate2 LoadPfx(byte[] pfx, string password)
        {
            try
            {
                return new X509Certificate2(pfx, password, X509KeyStorageFlags.Exportable);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static X509Certificate2 ReadCert(string cert)
        {
            if (string.IsNullOrEmpty(cert)) return null;
            try
            {
                string b64 = cert.Replace("-----BEGIN CERTIFICATE-----", "").Replace("-----END CERTIFICATE-----", "")
                    .Replace("\r", "").Replace("\n", "").Trim();
                return new X509Certificate2(Convert.FromBase64String(b64));
            }
            catch (Exception)
            {
                try { return new X509Certificate2(Encoding.Default.GetBytes(cert)); }
                catch (Exception) { return null; }
            }
        }
    }
}
