// Stand-in for the Facebook SDK for Unity (Facebook.Unity): Facebook is not available here; calls log that and never grant anything.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface IPayResult : IResult
	{
	}

	internal class PayResult : IPayResult
	{
		public PayResult(string error)
		{
			Error = error;
		}

		public string Error { get; private set; }
		public string RawResult { get { return null; } }
	}

	public static class FB
	{
		internal const string NotAvailable = "Facebook is not available in this build";

		// Init never completes here, so onInitComplete is not called.
		public static void Init(InitDelegate onInitComplete = null)
		{
			Debug.LogWarning("FB.Init: " + NotAvailable);
		}

		public static class Canvas
		{
			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
			{
				Debug.LogWarning("FB.Canvas.Pay: " + NotAvailable);
				if (callback != null)
				{
					callback(new PayResult(NotAvailable));
				}
			}
		}
	}
}

namespace Facebook.Unity.Example
{
	// The SDK's example menu: draws its GUI through GetGui.
	public abstract class MenuBase : MonoBehaviour
	{
		protected abstract void GetGui();

		protected void OnGUI()
		{
			GetGui();
		}

		protected bool Button(string label)
		{
			return GUILayout.Button(label);
		}

		// No GUI input reaches the stand-in, so the text stays as it is.
		protected void LabelAndTextField(string label, ref string text)
		{
			GUILayout.Label(label);
		}

		protected void HandleResult(IResult result)
		{
			if (result == null)
			{
				Debug.Log("Null Response");
			}
			else if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("Error Response: " + result.Error);
			}
			else
			{
				Debug.Log("Success Response: " + result.RawResult);
			}
		}
	}
}
