using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Client.API.Mantle
{
    /// <summary>
    /// Models data within a single call returned from a Mantle API trace.
    /// </summary>
    /// <seealso cref="Client.API.APITraceData.APICallEntry" />
    public class MantleAPICallEntry : APITraceData.APICallEntry
    {
        /// <summary>
        /// Group 1 is greedy and may contain underscores, so the split falls at the last "_" before
        /// the function name: "a_b_c(x)" gives "a_b" and "c". Times may carry a fraction, and the
        /// sample id is optional.
        /// </summary>
        private static Regex mantleApiCallRegEx = new Regex(@"([\w0-9\._]+)_(\w+)\((.*)\) *= (?'ReturnString'[a-zA-Z_]*) (?'StartTime'[0-9]*.?[0-9]*) (?'EndTime'[0-9]*.?[0-9]*) (?'SampleId'[0-9]*)?");

        /// <summary>
        /// Parse never sets this, so it stays null until it is assigned from outside.
        /// </summary>
        private ulong? mCmdBufId = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="MantleAPICallEntry"/> class.
        /// </summary>
        /// <param name="inStartTime">The in start time.</param>
        /// <param name="inEndTime">The in end time.</param>
        /// <param name="inCallInfo">The in call info.</param>
        public MantleAPICallEntry(long inStartTime, long inEndTime, String inCallInfo)
            : base(inStartTime, inEndTime, inCallInfo)
        {
        }

        /// <summary>
        /// Gets or sets the command buffer ID for this API call
        /// </summary>
        /// <value>
        /// The command buffer ID.
        /// </value>
        public ulong? CmdBufId
        {
            get
            {
                return mCmdBufId;
            }

            set
            {
                mCmdBufId = value;
            }
        }

        /// <summary>
        /// Parses the raw call data and populates all the fields unique to Mantle API calls.
        /// </summary>
        protected override void Parse()
        {
            if (!isParsed)
            {

                Match m = mantleApiCallRegEx.Match(RawCall);
                if (m.Success)
                {
                    interfaceName = m.Groups[1].ToString();
                    call = m.Groups[2].ToString();
                    parameters = m.Groups[3].ToString().Trim();
                    Group g = m.Groups["ReturnString"];
                    // An empty ReturnString leaves result empty.
                    result = (g.Success) ? g.Value : string.Empty;
                    // Times and sample id are read only for CPU-side entries. GPU entries leave
                    // StartTime and EndTime untouched.
                    if (false == mbIsGPUEntry)
                    {
                        StartTime = (long)Double.Parse(m.Groups["StartTime"].Value, CultureInfo.InvariantCulture);
                        EndTime = (long)Double.Parse(m.Groups["EndTime"].Value, CultureInfo.InvariantCulture);
                        Group sampleIdGrp = m.Groups["SampleId"];
                        if (sampleIdGrp.Success && sampleIdGrp.Value.Length > 0)
                        {
                            ulong id = ulong.Parse(sampleIdGrp.Value);
                            // A sample id of 0 is ignored, and mSampleId keeps its previous value.
                            if (id != 0)
                            {
                                mSampleId = id;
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
    }
}
