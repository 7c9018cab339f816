/*
 * Configures AbstractTxtReader_G with the given separators, line skip count and
 * StringSplitOptions.None, which keeps empty fields; its ProcessLine reads nothing from the line
 * and ends at once.
 */
using UnityEngine;

namespace TELSALIA.Database.Exporter
{
    public class XboxInputTxtReader : AbstractTxtReader_G
    {
        public XboxInputTxtReader(char[] _separators, int _skipLineNumber) : base(_separators, System.StringSplitOptions.None, _skipLineNumber)
        {
        }

        protected override System.Collections.IEnumerator ProcessLine(LineReader_G _lineReader)
        {
            Debug_G.PrintCommentedCode("");
            yield break;
        }
    }
}
