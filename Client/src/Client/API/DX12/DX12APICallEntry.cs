/*
 * Turns one raw DX12 API trace line into the fields of an API call entry, parsing lazily and at
 * most once. Parse matches the line against one regex and copies the interface pointer, names,
 * arguments, return text, cycle times and sample id. If the line does not match, it hands the line
 * to the base class's fallback parser.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Client.API.DX12
{
    public class DX12APICallEntry : APITraceData.APICallEntry
    {
        public DX12APICallEntry(long inStartTime, long inEndTime, String inCallInfo)
            : base(inStartTime, inEndTime, inCallInfo)
        {
        }

        protected override void Parse()
        {
            if (!isParsed)
            {
                Match m = sDX12APICallRegex.Match(RawCall);

                if (m.Success)
                {
                    try
                    {
                        interfacePtr = m.Groups["InterfacePtr"].Value;
                        interfaceName = m.Groups["InterfaceName"].Value;
                        call = m.Groups["FuncName"].Value;
                        // Both parentheses are stripped from the argument text, so "(a, b)"
                        // becomes "a, b".
                        parameters = m.Groups["Arguments"].Value.Replace("(", string.Empty).Replace(")", string.Empty);
                        result = m.Groups["ReturnString"].Value;
                        // Cycle values are read as doubles with invariant culture and then
                        // truncated, so "1234.75" becomes 1234.
                        startTime = (long)Double.Parse(m.Groups["BeginCycle"].Value, CultureInfo.InvariantCulture);
                        endTime = (long)Double.Parse(m.Groups["EndCycle"].Value, CultureInfo.InvariantCulture);
                        SampleId = ulong.Parse(m.Groups["SampleId"].Value);
                    }
                    catch (Exception ex)
                    {
                        // A failure only logs. Fields assigned before the failing one keep their
                        // new values.
                        Console.WriteLine(string.Format("Failed to parse response string! Reason: {0}", ex.Message));
                    }
                }
                else
                {
                    ParseFallback();
                }

                // This is set even after a logged failure, so a bad line is not parsed again.
                isParsed = true;
            }
        }

        private static Regex sDX12APICallRegex = new Regex("(?'InterfacePtr'0x[0-9a-fA-f]*) (?'InterfaceName'ID3D12[a-zA-Z]*)_(?'FuncName'[a-zA-Z]*)(?'Arguments'\\(.*\\)) = (?'ReturnString'[a-zA-Z_0-9]*) (?'BeginCycle'[0-9]*.?[0-9]*) (?'EndCycle'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)?");
    }
}
