/*
 * Base for line-based text readers. The constructors store separators and split options, and
 * ProcessFileReading skips a given number of header lines. Each remaining line is wrapped in a
 * LineReader_G and handed to the abstract ProcessLine, whose enumerator is yielded to the caller.
 * Lines starting with // are passed over but still counted, so line numbers stay aligned with the
 * file.
 */
using System;
using System.Collections;
using System.IO;

namespace TELSALIA
{
    public abstract class AbstractTxtReader_G : AbstractReader_G
    {
        string[] Separators { get; set; }
        StringSplitOptions StringSplitOptions { get; set; }

        protected AbstractTxtReader_G(char[] _separators, StringSplitOptions _stringSplitOptions, int _skipLineNumber) : base(_skipLineNumber)
        {
            // Each separator char becomes a one-character string, so both constructors end with
            // the same string array form.
            Separators = new string[_separators.Length];
            for (int i = 0; i < _separators.Length; i++)
            {
                Separators[i] = _separators[i].ToString();
            }
            StringSplitOptions = _stringSplitOptions;
        }

        protected AbstractTxtReader_G(string[] _separators, StringSplitOptions _stringSplitOptions, int _skipLineNumber) : base(_skipLineNumber)
        {
            Separators = _separators;
            StringSplitOptions = _stringSplitOptions;
        }

        protected override string FileExtension => ".txt";

        /// <summary>
        /// Forwards the given skip count together with the separators and split options that the
        /// constructor stored.
        /// </summary>
        public override IEnumerator ProcessFileReading(StreamReader _streamReader, int _skipLineNumber)
        {
            return ProcessFileReading(_streamReader, _skipLineNumber, Separators, StringSplitOptions);
        }

        protected virtual IEnumerator ProcessFileReading(StreamReader _streamReader, int _skipLineNumber, string[] _separators, StringSplitOptions _stringSplitOptions)
        {
            // Zero-based file line index that counts header and comment lines too; with two
            // skipped lines the first processed line is number 2.
            int lineNumber = 0;
            for (int i = 0; i < _skipLineNumber; ++i)
            {
                _ = _streamReader.ReadLine();
                ++lineNumber;
            }

            string line;
            // The loop ends when ReadLine returns null at the end of the stream.
            while ((line = _streamReader.ReadLine()) != null)
            {
                if (line.StartsWith("//"))
                {
                    ++lineNumber;
                }
                else
                {
                    // Yielding the nested enumerator lets a Unity coroutine run ProcessLine to
                    // completion before the next line is read.
                    yield return ProcessLine(new LineReader_G(lineNumber, line, _separators, _stringSplitOptions));
                    ++lineNumber;
                }
            }
        }
        protected abstract IEnumerator ProcessLine(LineReader_G _lineReader);
    }
}
