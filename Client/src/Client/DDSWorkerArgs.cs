/*
 * Bundles what a background DDS job needs: the DDS object, its raw bytes, the DXGI format name, a
 * GL flag and the viewer. FormatSupport and ErrorString stay writable for the job's outcome.
 */
using System;
using System.Windows.Forms;

namespace Client
{
	public class DDSWorkerArgs
	{
		public DDSWorkerArgs( DDS dds_, byte[] rawData_, string strDXGI_Format_, String hostWindowName_, bool isGL_, AdvancedPictureViewer apv_ )
		{
			strDXGIFormat = strDXGI_Format_;
			hostWindowName = hostWindowName_;
			isGL = isGL_;
			apv = apv_;

			rawData = rawData_;
			dds = dds_;
		}

		public DDS TheDDS
		{
			get
			{
				return dds;
			}

			set
			{
				dds = value;
			}
		}

		public byte[] RawData
		{
			get
			{
				return rawData;
			}

			set
			{
				rawData = value;
			}
		}

		/// <summary>
		/// Starts false, since the constructor never sets it.
		/// </summary>
		public bool FormatSupport
		{
			get
			{
				return formatSupport;
			}

			set
			{
				formatSupport = value;
			}
		}

		public String StrDXGIFormat
		{
			get
			{
				return strDXGIFormat;
			}
		}

		public bool IsGL
		{
			get
			{
				return isGL;
			}
		}

		public AdvancedPictureViewer Apv
		{
			get
			{
				return apv;
			}
		}

        public string ErrorString
        {
            get
            {
                return errorString;
            }

            set
            {
                errorString = value;
            }
        }

		/// <summary>
		/// Starts empty, so readers get an empty string rather than null when no error was set.
		/// </summary>
		String errorString = String.Empty;
		String hostWindowName = String.Empty;
		String strDXGIFormat = String.Empty;

		byte[] rawData;
		bool formatSupport;
		bool isGL;
		AdvancedPictureViewer apv;

		DDS dds;
	}
}
