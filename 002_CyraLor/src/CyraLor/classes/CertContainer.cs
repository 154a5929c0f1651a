using System;
using System.Security.Cryptography.X509Certificates;

namespace CyraLor.classes
{
    public class CertContainer : X509Certificate2
    {
        // variable to store additional incornation together with certificate.  
        //    (Certificate vendor and smart card serial number), 
        //     and iKey in m_containerName 
        public string m_cryptographicProviderName;
        public string m_containerName;

        public CertContainer(X509Certificate2 xcer) : base(xcer.RawData)
        {
            // Only the encoded certificate bytes are taken; the two extra fields start as null.
        }
        public CertContainer() { }

        public override string ToString()
        {
            if (m_containerName == "DEMO")
            {
                return "DEMO";
            }
            // One subject component per line.
            return this.Subject.Replace(", ", "\r\n");
        }
    }
}
