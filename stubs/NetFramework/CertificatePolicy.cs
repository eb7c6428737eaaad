// Stand-in for .NET Framework's ICertificatePolicy and ServicePointManager.CertificatePolicy, which
// .NET 10 lacks (compiled into the game, where it hides the framework's ServicePointManager).
using System.Security.Cryptography.X509Certificates;

namespace System.Net
{
	public interface ICertificatePolicy
	{
		bool CheckValidationResult(ServicePoint srvPoint, X509Certificate certificate, WebRequest request, int certificateProblem);
	}

	public static class ServicePointManager
	{
		public static ICertificatePolicy CertificatePolicy { get; set; }
	}
}
