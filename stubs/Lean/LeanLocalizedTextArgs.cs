// Stand-in for Lean Localization's LeanLocalizedTextArgs: a text whose format takes arguments.
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalizedTextArgs : MonoBehaviour
    {
        public string format = "{0}";
        public string text;
        object[] args = new object[0];

        /// <summary>Stores the argument and rewrites the text from the format with all arguments.</summary>
        public void SetArg(float value, int index)
        {
            if (index >= args.Length) System.Array.Resize(ref args, index + 1);
            args[index] = value;
            text = string.Format(format, args);
        }
    }
}
