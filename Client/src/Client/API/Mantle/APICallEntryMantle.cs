/*
 * Parses a raw Mantle API trace line into interface, function, arguments and return string. Only
 * entries not flagged as GPU entries also take their start and end times and a nonzero sample id
 * from the line. A nullable command buffer id hides the base member of the same name.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Client.API.Mantle
{
    public class APICallEntryMantle : APITraceData.APICallEntry
    {
        public APICallEntryMantle(long inStartTime, long inEndTime, string inCallInfo)
            : base(inStartTime, inEndTime, inCallInfo)
        {
        }

        #region Properties

        // use nullable for non-GPU calls
        private System.Nullable<UInt64> mCmdBufId;
        /// <summary>
        /// Reading this while no value has been set returns null.
        /// </summary>
        public new System.Nullable<UInt64> CmdBufId
        {
            set { mCmdBufId = value; }
            get { return mCmdBufId; }
        }

        #endregion

        protected override void Parse()
        {
            if (!isParsed)
            {
                Match matches = mantleApiCallRegEx.Match(RawCall);

                if (matches.Groups.Count > 4)
                {
                    // The first group is greedy and may contain underscores, so the function name
                    // is only the part after the last underscore before "(". For example,
                    // "gr_Cmd_Draw(" gives interface "gr_Cmd" and call "Draw".
                    interfaceName = matches.Groups[1].ToString();
                    call = matches.Groups[2].ToString();
                    // The pattern leaves the outer parentheses outside this group, and inner text
                    // is kept as written.
                    parameters = matches.Groups[3].ToString().Trim();

                    Group g = matches.Groups["ReturnString"];
                    result = g.Success ? g.Value : String.Empty;

                    // GPU entries skip this block and keep the times passed to the constructor.
                    if (mbIsGPUEntry == false)
                    {
                        // The times are scaled by a million and truncated, so "0.25" gives 250000.
                        // They are written through the StartTime and EndTime properties rather
                        // than through fields.
                        StartTime = (long)(double.Parse(matches.Groups["StartTime"].Value, CultureInfo.InvariantCulture) * 1000000);
                        EndTime = (long)(double.Parse(matches.Groups["EndTime"].Value, CultureInfo.InvariantCulture) * 1000000);

                        Group sampleIdMatches = matches.Groups["SampleId"];
                        if (sampleIdMatches.Success)
                        {
                            UInt64 inSampleId = UInt64.Parse(sampleIdMatches.Value);
                            // A sample id of 0 is ignored, so mSampleId keeps whatever value it
                            // already had.
                            if (inSampleId != 0)
                            {
                                mSampleId = inSampleId;
                            }
                        }
                    }
                }
                else
                {
                    ParseFallback();
                }

                isParsed = true;
            }
        }

        static Regex mantleApiCallRegEx = new Regex(@"([\w0-9\._]+)_(\w+)\((.*)\) *= (?'ReturnString'[a-zA-Z_]*) (?'StartTime'[0-9]*.?[0-9]*) (?'EndTime'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)?");
    }
}
