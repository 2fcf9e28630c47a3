// Stand-in for Unity IAP's generated GooglePlayTangle (billing): holds no store key.
namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}
}
