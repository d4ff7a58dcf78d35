/*
 * Parses one raw trace line of a D3D12 or DXGI API call into the fields of the APICallEntry base:
 * interface pointer and name, function, arguments, return string, timestamps and sample id. Parse
 * is guarded by isParsed, so it does its work at most once per entry. It tries the D3D12 pattern
 * first and then the DXGI one, and a line that matches neither goes to ParseFallback. A parse
 * error inside a match is caught and printed rather than thrown.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Client.API.DX12
{
    public class APICallEntryDX12 : APITraceData.APICallEntry
    {
        public APICallEntryDX12(long inStartTime, long inEndTime, string inCallInfo)
            : base(inStartTime, inEndTime, inCallInfo)
        {
        }

        protected override void Parse()
        {
            if (!isParsed)
            {
                // Match is unanchored, so the call text may begin anywhere in RawCall. The two
                // patterns differ only in the interface-name prefix they accept.
                Match matches = sDX12APICallRegex.Match(RawCall);

                if (!matches.Success)
                {
                    matches = sDXGIAPICallRegex.Match(RawCall);
                }

                if (matches.Success)
                {
                    try
                    {
                        interfacePtr = matches.Groups["InterfacePtr"].Value;
                        interfaceName = matches.Groups["InterfaceName"].Value;
                        call = matches.Groups["FuncName"].Value;
                        // Every parenthesis is removed, nested ones included, so "(0x1, (2))"
                        // becomes "0x1, 2".
                        parameters = matches.Groups["Arguments"].Value.Replace("(", string.Empty).Replace(")", string.Empty);
                        result = matches.Groups["ReturnString"].Value;

                        // parse timestamp of APIEntry
                        startTime = (long)(Double.Parse(matches.Groups["BeginCycle"].Value, CultureInfo.InvariantCulture) * 1000000);
                        // Both times are scaled by a million and truncated toward zero, and they
                        // replace the times given to the constructor; for example "1.5" becomes
                        // 1500000.
                        endTime = (long)(Double.Parse(matches.Groups["EndCycle"].Value, CultureInfo.InvariantCulture) * 1000000);

                        // The SampleId group can match nothing, and UInt64.Parse then throws on
                        // the empty string. The catch below reports it, and the fields assigned
                        // above keep their parsed values.
                        SampleId = UInt64.Parse(matches.Groups["SampleId"].Value);
                    }
                    catch (Exception e)
                    {
						Console.WriteLine(string.Format("Failed to parse response string! Reason: {0}",e.Message));
                    }
                }
                else
                {
                    ParseFallback();
                }

                // This is set after the fallback and after a caught exception too, so a bad line
                // is never parsed a second time.
                isParsed = true;
            }
        }

        private static Regex sDX12APICallRegex = new Regex(@"(?'InterfacePtr'0x[0-9a-fA-f]*) (?'InterfaceName'ID3D12[a-zA-Z]*)_(?'FuncName'[a-zA-Z]*)(?'Arguments'\(.*\)) = (?'ReturnString'[a-zA-Z_0-9]*) (?'BeginCycle'[0-9]*.?[0-9]*) (?'EndCycle'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)?");
        private static Regex sDXGIAPICallRegex = new Regex(@"(?'InterfacePtr'0x[0-9a-fA-f]*) (?'InterfaceName'IDXGI[a-zA-Z]*)_(?'FuncName'[a-zA-Z]*)(?'Arguments'\(.*\)) = (?'ReturnString'[a-zA-Z_0-9]*) (?'BeginCycle'[0-9]*.?[0-9]*) (?'EndCycle'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)?");
    }
}
