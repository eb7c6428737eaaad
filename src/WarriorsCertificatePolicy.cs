using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using UnityEngine;

/**
 * In some cases, we may need to query a remote server with a non-CA signed certificate.
 * Such certificates are accepted only when their thumbprint is one of the known ones.
 */

public class WarriorsCertificatePolicy : ICertificatePolicy
{
    /// <summary>
    /// Upper-case hex with no separators, the form GetCertHashString returns; HashSet matching here
    /// is case-sensitive.
    /// </summary>
    private readonly HashSet<string> knownSHA1Fingerprints = new HashSet<string>() {"FA803CD8677FBF5FEE6A958303E0EE4CD42D57D8","F58FF04A42E7C880C72BFBA37458B7D478B2E87E","0751C9FE8BAAEC9A20A268389967294E6C57908A","A031C46782E6E6C662C2C87C76DA9AA62CCABD8E","51A6D643AF4AF2B4DB59C37AE43E6AC0F46386E4","D789D7B7CF3FE9E8C2D5D4F286E19BCFD551FC4C" };

    public bool CheckValidationResult(ServicePoint sp, X509Certificate certificate, WebRequest request, int problem)
    {
        // Code 0 means no error, so the certificate is accepted without checking fingerprints.
        if (problem == 0)
        {
            Debug.Log("Certificate A-OK for: " + request.RequestUri);
            return true;
        }

        bool bapprove = false;
        
        string hash = certificate.GetCertHashString();

        Debug.Log("Potential certificate problem accessing " + request.RequestUri + " ~ " + hash);

        // A defined CertificateProblem code is logged; a known fingerprint is approved whatever the code.
        if (System.Enum.IsDefined(typeof(CertificateProblem), (long)problem))
        {
            Debug.Log(string.Format("Problem code 0x{0:X8}, -Certificateproblem:{1}", problem, System.Enum.GetName(typeof(CertificateProblem), problem)));
        }
        else
        {
            Debug.Log(string.Format("Problem code 0x{0:X8}, Unknown Certificate Problem", problem));
        }
        if (knownSHA1Fingerprints.Contains(hash))
        {
            Debug.Log(string.Format("Phew! No certificate problems here!  Problem code 0x{0:X8}.  The certificate has a known SHA1 Fingerprint: {1}, ExpirationDate: {2}", problem, hash, certificate.GetExpirationDateString()));
            bapprove = true;
        }

        // False unless the fingerprint branch approved.
        return bapprove;
    }

}
