// Stand-ins for outside services: Unity's ads (UnityEngine.Advertisements), which is always ready and
// shows nothing but a log line; Unity Analytics (UnityEngine.Analytics), imported but never called, so
// only its namespace; and the app store's billing (UnityEngine.Purchasing), which answers every
// purchase unpaid unless a test's own call sets answersPaid.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool IsReady() { return true; }
		public static void Show() { Debug.Log("ad shown"); }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics { }
}

namespace UnityEngine.Purchasing
{
	public class Store
	{
		/// <summary>False: only a test sets it.</summary>
		public static bool answersPaid;

		public static Store Connect()
		{
			Debug.Log("store: connected");
			return new Store();
		}

		public bool Purchase(string productId)
		{
			Debug.Log("store: " + productId + (answersPaid ? " paid" : " not paid"));
			return answersPaid;
		}
	}
}
