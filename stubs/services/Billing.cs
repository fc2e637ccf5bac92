// In-app billing stand-in: the store answers every purchase unpaid (cancelled) and nothing is
// credited. Only a test may set Paid; the purchase then succeeds and the success message is sent
// with the product id.
using UnityEngine;

namespace Cross.Android
{
	public class BillingControllerCustom : MonoBehaviour
	{
		/// <summary>Set only by a test's own code: the store answers paid.</summary>
		public static bool Paid;

		public string productId = "";
		/// <summary>Gets successMethod when a purchase is paid.</summary>
		public GameObject target;
		public string successMethod = "";

		void OnClick() { OnClickExecuteOnCode(); }

		public void OnClickExecuteOnCode()
		{
			if (!Paid)
			{
				Engine.Print("billing: purchase " + productId + " cancelled, unpaid");
				return;
			}
			Engine.Print("billing: purchase " + productId + " paid");
			if (target != null && successMethod != "") target.SendMessage(successMethod, productId);
		}
	}
}
