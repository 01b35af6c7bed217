// Stand-in for the engine's UnityEngine.AndroidJavaObject and the Android payment bridge behind it
// ("com.paymentbridge.PaymentWebView", not here): Init(objectName, url) opens the payment page, which the
// player leaves without paying, so the bridge reports the page opened, closed, and the purchase cancelled
// to that object, as the Java side's UnitySendMessage would.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		const string PaymentWebView = "com.paymentbridge.PaymentWebView";
		/// <summary>PaymentWallManager.ResultCode.CANCEL: the page was closed without a payment.</summary>
		const string ResultCancel = "5";

		private readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			if (className != PaymentWebView)
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			if (methodName != "Init" || args.Length != 2)
				throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);

			string receiver = (string)args[0];
			string url = (string)args[1];
			StandIn.Trace.Write("billing open " + url);
			UnitySendMessage(receiver, "OpenActivity", "true");
			StandIn.Trace.Write("billing closed unpaid");
			UnitySendMessage(receiver, "OpenActivity", "false");
			UnitySendMessage(receiver, "InappPurchaseResult", ResultCancel);
		}

		static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(objectName);
			if (target != null)
				target.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
