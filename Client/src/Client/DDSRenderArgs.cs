/*
 * Carries the inputs for rendering one array slice and mip level of a Picture's texture (scale,
 * bias, Y flip, auto-range) and carries the results back. ResultBitmap and StrError are the only
 * writable members, so the renderer fills them in on the same object while every other value stays
 * as given to the constructor.
 */
using System.Drawing;

namespace Client
{
	public class DDSRenderArgs
	{
		public DDSRenderArgs( int arrayIndex_, int mipLevel_, float scale_, float bias_, string strError_, bool flipY_, Picture picture_, bool autoRange )
		{
			arrayIndex = arrayIndex_;
			mipLevel = mipLevel_;
			scale = scale_;
			bias = bias_;
			strError = strError_;
			flipY = flipY_;
			parentPicture = picture_;			
			this.autoRange = autoRange;
		}

		/// <summary>
		/// Null until something assigns it, since the constructor never sets it.
		/// </summary>
		public Bitmap ResultBitmap
		{
			get
			{
				return resultBitmap;
			}

			set
			{
				resultBitmap = value;
			}
		}

		public int ArrayIndex
		{
			get
			{
				return arrayIndex;
			}
		}

		public int MipLevel
		{
			get
			{
				return mipLevel;
			}
		}

		public float Scale
		{
			get
			{
				return scale;
			}
		}

		public float Bias
		{
			get
			{
				return bias;
			}
		}

		public string StrError
		{
			get
			{
				return strError;
			}

			set
			{
				strError = value;
			}
		}

		public bool FlipY
		{
			get
			{
				return flipY;
			}
		}

		public Picture ParentPicture
		{
			get
			{
				return parentPicture;
			}
		}

        public bool AutoRange
        {
            get
            {
                return autoRange;
            }
        }

		private int arrayIndex;
		private int mipLevel;
		private float scale;
		private float bias;
		private string strError;
		private bool flipY;
		private Picture parentPicture;
		private Bitmap resultBitmap;
		private bool autoRange;
	};
}
