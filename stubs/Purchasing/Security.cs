// Stand-in for Unity IAP's receipt validation (namespace UnityEngine.Purchasing.Security) and
// for the generated GooglePlayTangle/AppleTangle key holders. There is no key here: the tangles
// hold empty arrays, and the validator refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public interface IPurchaseReceipt
	{
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		/// <summary>Refuses every receipt: there is no key to check one against.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("receipt refused: the billing stand-in holds no key");
		}
	}

	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
