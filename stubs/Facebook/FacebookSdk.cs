// Stand-in for the Facebook SDK for Unity (the parts the Pay example menu calls). Billing is not
// rebuilt: every payment answers unpaid, a cancelled result naming the product asked for.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IPayResult : IResult { }

    public static class FB
    {
        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
                string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
            {
                var raw = string.Format("{{\"product\":\"{0}\",\"action\":\"{1}\",\"quantity\":{2},\"cancelled\":true}}", product, action, quantity);
                if (callback != null) callback(new PayResult(raw));
            }
        }

        class PayResult : IPayResult
        {
            public PayResult(string raw) { RawResult = raw; }
            public bool Cancelled { get { return true; } }
            public string RawResult { get; }
        }
    }
}

namespace Facebook.Unity.Example
{
    /// <summary>The SDK example menus' base: GetGui draws the menu each OnGUI; the last result is kept.</summary>
    public abstract class MenuBase : MonoBehaviour
    {
        public IResult LastResult { get; private set; }

        protected abstract void GetGui();

        void OnGUI() { GetGui(); }

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(label, text);
        }

        protected bool Button(string label) { return GUILayout.Button(label); }

        protected void HandleResult(IResult result) { LastResult = result; }
    }
}
