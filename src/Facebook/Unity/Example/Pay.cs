/*
 * Shows a product text field and a "Call Pay" button, and each press sends the typed product to
 * FB.Canvas.Pay.
 */
using Facebook.Unity;
using Facebook.Unity.Example;

using UnityEngine;

namespace Facebook.Unity.Example
{
    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        public Pay()
            : base()
        {
        }

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // The action is fixed to "purchaseitem" with quantity 1, the optional arguments are
            // left null, and the response goes to the inherited HandleResult.
            FB.Canvas.Pay(this.payProduct, "purchaseitem", 1, null, null, null, null,
                        null,
                        this.HandleResult);
        }
    }
}
