using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// DDSWorker decodes a DDS on a BackgroundWorker and reports the result to the
    /// AdvancedPictureViewer on the UI thread.
    /// </summary>
    public class DDSWorker
    {
        DDS dds;
        DDSWorkerArgs renderArgs;

        private BackgroundWorker worker;

        public DDSWorker()
        {
            try
            {
                worker = new BackgroundWorker();
            }
            catch (Exception e)
            {
                MessageBox.Show(": DDSWorker: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            worker.DoWork += new DoWorkEventHandler(WorkFunction);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkCompleted);   
            worker.WorkerSupportsCancellation = true;
        }

        // public for use by child controls when options like "file:: new" are activated or closing
        // child form
        public void StopExecuting()
        {
            // Blocks until the worker stops while still pumping messages, so RunWorkerCompleted
            // can run on the UI thread and the loop can end.
            if (worker.IsBusy)
            {
                //cancel the work
                worker.CancelAsync();

                // wait for the work to cancel
                while (worker.IsBusy)
                {
                    Application.DoEvents();
                }
            }
        }

        public DDS GetDDS()
        {
            return dds;
        }

        // This function may be cancelled - make sure it is cancellable.
        public void WorkFunction(object sender, DoWorkEventArgs e)
        {
            // Get the worker arguments and read the DDS data.
            DDSWorkerArgs args = e.Argument as DDSWorkerArgs;
            try
            {
                // On a failed read the DDS is dropped and collected at once; FormatSupport is
                // still copied so the viewer can tell an unsupported format apart from bad data.
                if (args.TheDDS != null)
                {
                    string error = string.Empty;
                    if (!args.TheDDS.Read(args.RawData, args.StrDXGIFormat, args.IsGL, out error, worker)) 
                    {
                        args.ErrorString = error;
                        args.FormatSupport = args.TheDDS.FormatIsSupported;
                        args.TheDDS = null;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    else
                    {
                        args.FormatSupport = args.TheDDS.FormatIsSupported;
                    }
                }
            }
            catch (Exception ex)
            {
                args.ErrorString = "Error: " + ex.Message;
                args.TheDDS = null;
            }

            // pass the args back to the completeion work
            e.Result = args;
        }

        public bool Load(byte[] rawData, string strDXGI_Format, string windowName, out string outErrString, out bool outformatSupport, bool isGL, AdvancedPictureViewer apv)
        {
            outformatSupport = false;
            if (rawData == null)
            {
                outErrString = "Error: No raw data supplied.";
                return false;
            }

            // The previous DDS is cleaned up and finalizers run before the new one is made, to
            // free its memory first.
            if (dds != null)
            {
                dds.Cleanup();
            }
            dds = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Inputs shorter than 2 bytes are treated as a server failure rather than decoded.
            if (rawData.Length < 2)
            {
                outErrString = "Error: Server failed to create DDS.";
                return false;
            }
            try
            {
                dds = new DDS();
            }
            catch (Exception e)
            {
                MessageBox.Show(windowName + ": DDS Read: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                outErrString = "Error: Creating DDS failed.";
                return false;
            }

            // keep the worker arguments in a member so they are not garbage collected while the work runs.
            try
            {
                renderArgs = new DDSWorkerArgs(dds, rawData, strDXGI_Format, windowName, isGL, apv);
            }
            catch (Exception e)
            {
                MessageBox.Show("DDSWorker: " + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // performing work in the background, so we can do another pass if we need
            worker.RunWorkerAsync(renderArgs);

            // string to return, no error
            outErrString = string.Empty;
            return true;
        }

        // this function recieves the output from WorkFunction.
        // Marshalling mechanism are handled for us when we touchdown in the UI thread
        // this is a function that occurs at the end of our call to RunWorkerAsync
        private void WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // if the work was cancelled, notify the viewer
            if (e.Cancelled)
            {
                DDSWorkerArgs args = e.Result as DDSWorkerArgs;

                args.ErrorString = "Cancelled.";
                args.Apv.WorkerCancelled(args);
            }
            // if the operation was successfull then notify the viewer
            else if (e.Error == null)
            {
                DDSWorkerArgs args = e.Result as DDSWorkerArgs;

                args.Apv.WorkerCompleted(args);
            }
        }
    }
}
