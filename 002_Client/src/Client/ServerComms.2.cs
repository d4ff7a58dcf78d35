using System.Collections.Generic;

namespace Client
{
    /// <summary>
    /// The frame debugger's requests.
    /// </summary>
    public partial class ServerComms
    {
        public bool Stats(out string errorMessage, ref Stats stats)
        {
            StringCommand cmd = new StringCommand("/FD/Stats.xml", ServerCommand.CommType.SYNCH, "Frame Debugger");
            if (!ProcessCommand(cmd))
            {
                errorMessage = cmd.ErrorString;
                return false;
            }
            return XMLConverter.ConvertStats(cmd.ReturnString, out errorMessage, ref stats);
        }

        public bool GetFrameDebuggerFeatures(out string errorMessage, out List<ServerFeature> features)
        {
            features = new List<ServerFeature>();
            StringCommand cmd = new StringCommand("/CommandTree.xml", ServerCommand.CommType.SYNCH, "Frame Debugger");
            if (!ProcessCommand(cmd))
            {
                errorMessage = cmd.ErrorString;
                return false;
            }
            return XMLConverter.ConvertCommandTreeToServerFeaures(cmd.ReturnString, out errorMessage, ref features);
        }

        partial void ResetDrawCallList()
        {
            DrawCallList.Instance.FrameChangeReset();
        }
    }
}
