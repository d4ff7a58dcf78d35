/*
 * Stores one mip level's bytes and turns them into either a text readout of a single pixel or a
 * buffer of four bytes per pixel for a bitmap. Set must run first, because it fills data and the
 * sizes that every later call reads, and Cleanup empties them again. GetValue finds the pixel from
 * width, height and bytesPerPixel, and then a switch on the format decodes its channels, mostly
 * through Consume. GetBitmapBytes forwards to GetBGRAbytes, which walks the whole buffer, maps
 * each value through bias and scale, clamps it to 0..255 and writes B, G, R, A. The depth cases
 * first pass RecordMinMax over the level, and GetScaleAndBias can turn that shared range into the
 * scale and bias they use.
 */
using System;

namespace Client {
    /// <summary>
    /// Holds one mip level's raw pixel bytes and its size, and reads them back either as one
    /// pixel's channel values for display or as a whole BGRA bitmap. minVal and maxVal carry the
    /// depth range that the last depth conversion found.
    /// </summary>
    public class DDSMip {
        /// <summary>
        /// The level's bytes as copied by Set, with rows packed and no padding between them.
        /// GetBGRAbytes derives its pixel count from this array's Length, while GetValue bounds its
        /// reads with dataLength instead.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// These are the pixel dimensions of this level. GetValue rejects coordinates outside them,
        /// and GetBitmapDataLength multiplies them by 4 to size the caller's bitmap buffer.
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Only GetValue uses this, as the stride between pixels. It has to agree with the format
        /// passed to GetValue, because each format case then reads its own fixed number of bytes
        /// from the computed offset.
        /// </summary>
        private int bytesPerPixel;
        /// <summary>
        /// This equals width * height * bytesPerPixel from the last Set that got past the copy.
        /// GetValue compares the offset of the pixel's first byte against it.
        /// </summary>
        private int dataLength;
        /// <summary>
        /// These start at the opposite extremes so that any recorded value replaces them.
        /// GetScaleAndBias treats a value still at its start as "nothing recorded".
        /// </summary>
        private float minVal = System.Single.MaxValue;
        /// <summary>
        /// RecordMinMax, GetScaleAndBias and the depth cases of GetBGRAbytes all write this pair.
        /// The range GetRange reports therefore depends on which of those ran last and in what
        /// order.
        /// </summary>
        private float maxVal = System.Single.MinValue;

        /// <summary>
        /// Until Set runs, width and height are zero. GetValue then answers every coordinate with
        /// the X range message, and GetBitmapDataLength returns 0.
        /// </summary>
        public DDSMip() {
        }

        /// <summary>
        /// The finalizer only drops references and zeroes the sizes. The class holds no unmanaged
        /// resources.
        /// </summary>
        ~DDSMip() {
            // Cleanup only assigns fields of this object, so running it here touches no other
            // object.
            Cleanup();
        }

        /// <summary>
        /// After this call width and height are zero, so every GetValue call returns "X is out of
        /// range" until Set is called again. minVal and maxVal are left as they were.
        /// </summary>
        public void Cleanup() {
            // Once this reference is dropped, a conversion through GetBitmapBytes needs a new Set
            // first, because GetBGRAbytes reads data and its Length directly.
            data = null;
            width = 0;
            height = 0;
            bytesPerPixel = 0;
            dataLength = 0;
        }

        /// <summary>
        /// Copies width * height * bytesPerPixel bytes from rawData, starting at startIndex, and
        /// returns the index just past them. A caller can chain calls this way to walk through
        /// consecutive mips in one buffer. For example, a 4x2 mip at 4 bytes per pixel that starts
        /// at 100 returns 132.
        /// </summary>
        public int Set(byte[] rawData, int startIndex, int width, int height, int bytesPerPixel) {
            // The product is computed in int. Very large levels can overflow it before the
            // allocation is attempted.
            int length = width * height * bytesPerPixel;

            // Only the allocation is guarded here. An exception from the copy below is not caught
            // in this method and reaches the caller.
            try {
                // If the allocation throws, the message box is shown and execution carries on to
                // BlockCopy with the previous or null buffer.
                data = new byte[length];
            } catch (System.Exception er) {
                // The box is modal and has no owner window, so the calling thread waits until the
                // user dismisses it. Its text is a fixed prefix followed by the exception's
                // message.
                System.Windows.Forms.MessageBox.Show(null,
                                                     "DDSPixelFormat: Init " + er.Message,
                                                     "Error",
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
            }

            // BlockCopy throws when rawData holds fewer than length bytes past startIndex. The
            // fields below then keep their old values.
            System.Buffer.BlockCopy(rawData, startIndex, data, 0, length);
            // These four assignments describe the bytes just copied. GetValue uses all of them
            // together to locate a pixel and bound its reads.
            this.width = width;
            this.height = height;
            this.bytesPerPixel = bytesPerPixel;
            // This is the copied byte count, which also equals data.Length once the allocation
            // above has succeeded.
            dataLength = length;

            // The next level is read from exactly this index, so consecutive levels must sit back
            // to back in rawData with nothing between them.
            return startIndex + length;
        }

        /// <summary>
        /// Returns the range found by the last depth conversion. If no depth conversion has run
        /// since construction, it returns the sentinels MaxValue and MinValue. GetScaleAndBias may
        /// already have replaced them with 0 and 1. The return value is always true.
        /// </summary>
        public bool GetRange(ref float min, ref float max) {
            // The values are handed out as stored, and nothing here replaces a sentinel. A caller
            // that wants the 0..1 defaults has to go through GetScaleAndBias first, or through a
            // depth conversion with autoRange.
            min = minVal;
            max = maxVal;

            return true;
        }

        /// <summary>
        /// Derives a scale and bias that map [minVal, maxVal] onto [0, 1] through (v + bias) *
        /// scale. For example, with min 0.9 and max 0.95 the bias is -0.9 and the scale is 20, so
        /// 0.925 maps to 0.5. This call also writes back to minVal and maxVal when it substitutes
        /// defaults.
        /// </summary>
        public void GetScaleAndBias(out float scale, out float bias) {
            // A sentinel still in place means nothing qualified during recording. Defaulting it to
            // the 0..1 range keeps the division below finite.
            if (maxVal == System.Single.MinValue) {
                // For example, if every recorded depth was exactly 1.0, RecordMinMax never moved
                // maxVal, so it becomes 1.0 here. minVal already holds 1.0 from recording, because
                // 1.0 is above 0.
                maxVal = 1.0f;
            }
            // For example, an all-zero depth buffer leaves minVal at its sentinel, since only
            // values above 0 are recorded. It becomes 0 here, while maxVal already holds the
            // recorded 0.
            if (minVal == System.Single.MaxValue) {
                minVal = 0.0f;
            }
            // Equal ends would divide by zero. In that case the identity mapping is used and the
            // stored range is reset to 0..1.
            if (maxVal != minVal) {
                // The two ends are not put in order here. Depths that are all -0.5 leave minVal
                // defaulted to 0 and maxVal at -0.5, which gives a scale of -2 and a bias of 0.
                scale = 1.0f / (maxVal - minVal);
                bias = -minVal;
            } else {
                // Both examples above land here. All depths at 1.0 give 1.0 for both ends, and an
                // all-zero buffer gives 0 for both, so each is then drawn with scale 1 and bias 0.
                maxVal = 1.0f;
                minVal = 0.0f;
                scale = 1.0f;
                bias = 0.0f;
            }
        }

        /// <summary>
        /// Builds a one-line text description of the pixel at (imX, imY) and appends each channel's
        /// display string to vals. If a coordinate is out of range, it returns an error string and
        /// leaves vals untouched. Unsupported formats still add one "Unsupported" entry, so callers
        /// should not assume a fixed count.
        /// </summary>
        public string GetValue(int imX, int imY, string strFaceName, DDSPixelFormat.DXGI_FORMAT dxgiFormat, string strFormatName, bool flipY, bool isGL, ref System.Collections.Generic.List<string> vals) {
            // These checks run before anything is added to vals, so on any error return vals keeps
            // only the entries it already had. A level with zero width, as before Set or after
            // Cleanup, fails on X for every input.
            if (imX >= width || imX < 0) {
                return "X is out of range in this MIP level.";
            } else if (imY >= height || imY < 0) {
                return "Y is out of range in this MIP level.";
            }

            // The flip is applied after the range check. A coordinate that was in range stays in
            // range, and the check below repeats the Y test on the flipped value.
            if (flipY) {
                // For example, with a height of 8, a requested row 0 reads row 7 and a requested
                // row 7 reads row 0.
                imY = height - 1 - imY;
            }

            if (imY >= height || imY < 0) {
                return "Y is out of range in this MIP level.";
            }

            // Rows are tightly packed with no pitch padding, so the offset is the pixel's
            // row-major index times bytesPerPixel.
            int rawIndex = (imY * width + imX) * bytesPerPixel;

            // This only proves that the first byte of the pixel exists. The format case then reads
            // up to 16 bytes from here and relies on bytesPerPixel matching the format to stay in
            // bounds.
            if (rawIndex >= dataLength) {
                // When all values come from one Set call and bytesPerPixel is above zero, every
                // in-range pixel has rawIndex below dataLength. With a bytesPerPixel of zero, both
                // rawIndex and dataLength are 0, so every pixel returns this message.
                return "Byte index exceeds raw data length.";
            }

            // The Y written into the text is the row actually read. When flipY is set that is the
            // flipped row, because imY was reassigned above.
            string description = strFormatName + " " + strFaceName + " X: " + imX.ToString() + " Y: " + imY.ToString() + " (";

            // Each case appends labelled channels to description and pushes the same values to
            // vals in the order it reads them. The order of vals therefore follows memory order,
            // which is not always R, G, B, A.
            switch (dxgiFormat) {
                // TYPELESS formats give their bits no meaning, so this case and the other TYPELESS
                // cases only report that they cannot be shown.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // A pixel here is 16 bytes. bytesPerPixel must be 16 for these four reads to stay
                // inside this pixel and inside data.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_FLOAT: {
                        // Every case below reuses one 4-byte scratch buffer per component. Consume
                        // fills only its leading bytes.
                        byte[] floatData = new byte[4];

                        // Channels are read in memory order R, G, B, A. BitConverter uses the
                        // machine's byte order, which on Windows is little-endian like the stored
                        // data.
                        const int SIZEOF_FLOAT = sizeof(float);

                        // Consume copies the next 4 bytes into floatData and returns rawIndex + 4,
                        // so each following Consume picks up the next channel.
                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        float f = System.BitConverter.ToSingle(floatData, 0);
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        f = System.BitConverter.ToSingle(floatData, 0);
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        f = System.BitConverter.ToSingle(floatData, 0);
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        f = System.BitConverter.ToSingle(floatData, 0);
                        description += "A: " + f.ToString() + " ";
                        vals.Add(f.ToString());
 
                        break;
                    }
                // The values are shown as plain integers with no normalisation, so vals receives
                // the stored numbers exactly.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_UINT: {
                        byte[] intData = new byte[4];

                        const int SIZEOF_UINT = sizeof(uint);

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        uint u = System.BitConverter.ToUInt32(intData, 0);
                        description += "R: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        u = System.BitConverter.ToUInt32(intData, 0);
                        description += "G: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        u = System.BitConverter.ToUInt32(intData, 0);
                        description += "B: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        u = System.BitConverter.ToUInt32(intData, 0);
                        description += "A: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        break;
                    }
                // This case uses the same layout as the UINT case but reads two's-complement
                // integers, so a stored 0xFFFFFFFF shows as -1.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_SINT: {
                        byte[] intData = new byte[4];

                        const int SIZEOF_INT = sizeof(int);

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        int i = System.BitConverter.ToInt32(intData, 0);
                        description += "R: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        i = System.BitConverter.ToInt32(intData, 0);
                        description += "G: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        i = System.BitConverter.ToInt32(intData, 0);
                        description += "B: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        i = System.BitConverter.ToInt32(intData, 0);
                        description += "A: " + i.ToString() + " ";
                        vals.Add(i.ToString());
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // There are three 4-byte floats per pixel, 12 bytes in all, and no alpha, so vals
                // receives three entries.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32_FLOAT: {
                        byte[] floatData = new byte[4];

                        const int SIZEOF_FLOAT = sizeof(float);

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        float f = System.BitConverter.ToSingle(floatData, 0);
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        f = System.BitConverter.ToSingle(floatData, 0);
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        f = System.BitConverter.ToSingle(floatData, 0);
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // Three unsigned 32-bit channels are read the same way as in the four-channel UINT
                // case, without alpha.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32_UINT: {
                        byte[] intData = new byte[4];

                        const int SIZEOF_UINT = sizeof(uint);

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        uint u = System.BitConverter.ToUInt32(intData, 0);
                        description += "R: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        u = System.BitConverter.ToUInt32(intData, 0);
                        description += "G: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        u = System.BitConverter.ToUInt32(intData, 0);
                        description += "B: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        break;
                    }
                // Three signed 32-bit channels, 12 bytes per pixel. vals receives three entries.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32_SINT: {
                        byte[] intData = new byte[4];

                        const int SIZEOF_INT = sizeof(int);

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        int i = System.BitConverter.ToInt32(intData, 0);
                        description += "R: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        i = System.BitConverter.ToInt32(intData, 0);
                        description += "G: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        i = System.BitConverter.ToInt32(intData, 0);
                        description += "B: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_FLOAT: {
                        // Each half uses only the first 2 bytes. The upper bytes stay zero and are
                        // not read by Half.ToHalf at offset 0.
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        // The value is taken from offset 0 of the scratch buffer, where Consume
                        // has just placed this channel's two bytes.
                        Half half = Half.ToHalf(bytes, 0);
                        description += ("R: " + half.ToString() + " ");
                        vals.Add(half.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        half = Half.ToHalf(bytes, 0);
                        description += ("G: " + half.ToString() + " ");
                        vals.Add(half.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        half = Half.ToHalf(bytes, 0);
                        description += ("B: " + half.ToString() + " ");
                        vals.Add(half.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        half = Half.ToHalf(bytes, 0);
                        description += ("A: " + half.ToString() + " ");
                        vals.Add(half.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_UNORM: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];
                        // Consume writes only bytes 0 and 1, and ToUInt16 reads only those two, so
                        // the spare bytes of the buffer never affect the result.
                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        // UNORM maps 0..65535 to 0..1. For example, a stored 32768 shows as about
                        // 0.500008.
                        float f = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        f = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        f = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        f = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                        description += "A: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // These are raw 16-bit integers. For example, a stored 65535 shows as "65535" and
                // not as 1.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_UINT: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];
                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        UInt16 shortVal = System.BitConverter.ToUInt16(bytes, 0);
                        description += "R: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        shortVal = System.BitConverter.ToUInt16(bytes, 0);
                        description += "G: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        shortVal = System.BitConverter.ToUInt16(bytes, 0);
                        description += "B: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        shortVal = System.BitConverter.ToUInt16(bytes, 0);
                        description += "A: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_SNORM: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        // SNORM divides by 32767, so -32768 shows as slightly below -1, at about
                        // -1.00003.
                        float f = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        f = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        f = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        f = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                        description += "A: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // These are two's-complement 16-bit values, so a stored 0xFFFF shows as -1.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_SINT: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        Int16 shortVal = System.BitConverter.ToInt16(bytes, 0);
                        description += "R: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        shortVal = System.BitConverter.ToInt16(bytes, 0);
                        description += "G: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        shortVal = System.BitConverter.ToInt16(bytes, 0);
                        description += "B: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        shortVal = System.BitConverter.ToInt16(bytes, 0);
                        description += "A: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // Two floats, 8 bytes per pixel. vals receives two entries.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32_FLOAT: {
                        byte[] floatData = new byte[4];

                        const int SIZEOF_FLOAT = sizeof(float);

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        float f = System.BitConverter.ToSingle(floatData, 0);
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        f = System.BitConverter.ToSingle(floatData, 0);
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());
 
                        break;
                    }
                // Two unsigned 32-bit channels, shown as plain integers.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32_UINT: {
                        byte[] intData = new byte[4];

                        const int SIZEOF_UINT = sizeof(uint);

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        uint u = System.BitConverter.ToUInt32(intData, 0);
                        description += "R: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        u = System.BitConverter.ToUInt32(intData, 0);
                        description += "G: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        break;
                    }
                // Two signed 32-bit channels, shown as plain integers.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32_SINT: {
                        byte[] intData = new byte[4];

                        const int SIZEOF_INT = sizeof(int);

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        int i = System.BitConverter.ToInt32(intData, 0);
                        description += "R: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        i = System.BitConverter.ToInt32(intData, 0);
                        description += "G: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G8X24_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_FLOAT_X8X24_TYPELESS: {
                        byte[] returnBytes = new byte[4];

                        // This pixel is 8 bytes: a 4-byte float, then one byte, then 3 bytes. The
                        // scratch buffer is reused without clearing.
                        rawIndex = Consume(returnBytes, sizeof(float), data, rawIndex);
                        // The first four bytes fill the whole scratch buffer, so this float is
                        // read from fresh bytes only.
                        float f = System.BitConverter.ToSingle(returnBytes, 0);
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(returnBytes, 1, data, rawIndex);
                        // Consume refreshed only byte 0, so only that byte is taken. Bytes 1 to 3
                        // still hold the float's bytes.
                        uint val = returnBytes[0];
                        description += "X: " + val.ToString() + " ";
                        vals.Add(val.ToString());

                        rawIndex = Consume(returnBytes, 3, data, rawIndex);
                        // Bytes 0 to 2 now hold the last three bytes of the pixel, but byte 3
                        // still holds the float's last byte. The mask keeps only the 24 fresh
                        // bits.
                        val = System.BitConverter.ToUInt32(returnBytes, 0) & 0xFFFFFF;
                        description += "X: " + val.ToString() + " ";
                        vals.Add(val.ToString());

                        break;
                    }
                // This is the same 8-byte layout as the previous case, labelled as depth, stencil
                // and a trailing 24-bit field.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT_S8X24_UINT: {
                        byte[] returnBytes = new byte[4];

                        rawIndex = Consume(returnBytes, sizeof(float), data, rawIndex);
                        float f = System.BitConverter.ToSingle(returnBytes, 0);
                        description += "D: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        // Only the low byte is refreshed, so only that byte is read as the
                        // stencil.
                        rawIndex = Consume(returnBytes, 1, data, rawIndex);
                        uint val = returnBytes[0];
                        description += "S: " + val.ToString() + " ";
                        vals.Add(val.ToString());

                        rawIndex = Consume(returnBytes, 3, data, rawIndex);
                        // As in the previous case, the mask drops the fourth byte left over from
                        // the depth float.
                        val = System.BitConverter.ToUInt32(returnBytes, 0) & 0xFFFFFF;
                        description += "X: " + val.ToString() + " ";
                        vals.Add(val.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_X32_TYPELESS_G8X24_UINT: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R10G10B10A2_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R10G10B10A2_UNORM: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R10G10B10A2_UINT: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R11G11B10_FLOAT: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // Formats that reach this case are treated as 8-bit RGBA normalised to 0..1. For
                // example, 128 shows as about 0.50196.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_UNKNOWN: // There really is no such thing as an unknown format with DDS textures. Best that we can assume it is 8888 unorm.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UNORM_SRGB: {
                        // One-byte channels are read straight from data with a post-increment
                        // instead of through Consume.
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "A: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // The four bytes are shown as plain integers from 0 to 255, in memory order R, G,
                // B, A.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UINT: {
                        uint rVal = (uint)data[rawIndex++];
                        description += "R: " + rVal.ToString() + " ";
                        vals.Add(rVal.ToString());

                        uint gVal = (uint)data[rawIndex++];
                        description += "G: " + gVal.ToString() + " ";
                        vals.Add(gVal.ToString());

                        uint bVal = (uint)data[rawIndex++];
                        description += "B: " + bVal.ToString() + " ";
                        vals.Add(bVal.ToString());

                        uint aVal = (uint)data[rawIndex++];
                        description += "A: " + aVal.ToString() + " ";
                        vals.Add(aVal.ToString());
                    }
                    // Here the break sits after the block, but it ends the case just as a break
                    // inside the block would.
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_SNORM: {
                        sbyte rVal = (sbyte)data[rawIndex++];
                        // The text shows the normalised value, but vals receives the raw signed
                        // byte. For example, -64 becomes about -0.504 in the text and "-64" in
                        // vals.
                        description += "R: " + (((float)rVal) / (double)sbyte.MaxValue).ToString() + " ";
                        vals.Add(rVal.ToString());

                        sbyte gVal = (sbyte)data[rawIndex++];
                        description += "G: " + (((float)gVal) / (double)sbyte.MaxValue).ToString() + " ";
                        vals.Add(gVal.ToString());

                        sbyte bVal = (sbyte)data[rawIndex++];
                        description += "B: " + (((float)bVal) / (double)sbyte.MaxValue).ToString() + " ";
                        vals.Add(bVal.ToString());

                        sbyte aVal = (sbyte)data[rawIndex++];
                        description += "A: " + (((float)aVal) / (double)sbyte.MaxValue).ToString() + " ";
                        vals.Add(aVal.ToString());
                    }
                    break;
                // Each byte is reinterpreted as signed, so 0xFF shows as -1 and 0x80 shows as
                // -128.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_SINT: {
                        sbyte rVal = (sbyte)data[rawIndex++];
                        description += "R: " + rVal.ToString() + " ";
                        vals.Add(rVal.ToString());

                        sbyte gVal = (sbyte)data[rawIndex++];
                        description += "G: " + gVal.ToString() + " ";
                        vals.Add(gVal.ToString());

                        sbyte bVal = (sbyte)data[rawIndex++];
                        description += "B: " + bVal.ToString() + " ";
                        vals.Add(bVal.ToString());

                        sbyte aVal = (sbyte)data[rawIndex++];
                        description += "A: " + aVal.ToString() + " ";
                        vals.Add(aVal.ToString());
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // Two half-precision channels, 4 bytes per pixel, read through the same 4-byte
                // scratch buffer as the four-channel half case.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_FLOAT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        Half half = Half.ToHalf(bytes, 0);
                        description += ("R: " + half.ToString() + " ");
                        vals.Add(half.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        half = Half.ToHalf(bytes, 0);
                        description += ("G: " + half.ToString() + " ");
                        vals.Add(half.ToString());

                        break;
                    }
                // Two 16-bit channels, mapped to 0..1 as in the four-channel UNORM case. For
                // example, 65535 shows as 1.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_UNORM: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];
                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        float f = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        f = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_UINT: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];
                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        UInt16 shortVal = System.BitConverter.ToUInt16(bytes, 0);
                        description += "R: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        shortVal = System.BitConverter.ToUInt16(bytes, 0);
                        description += "G: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_SNORM: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        float f = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        f = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // Two signed 16-bit channels, shown as plain integers.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_SINT: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        Int16 shortVal = System.BitConverter.ToInt16(bytes, 0);
                        description += "R: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        shortVal = System.BitConverter.ToInt16(bytes, 0);
                        description += "G: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }

                // The depth is shown as the stored float. It does not use the range that the
                // bitmap conversion records.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT: {
                        byte[] floatData = new byte[4];

                        const int SIZEOF_FLOAT = sizeof(float);

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        float f = System.BitConverter.ToSingle(floatData, 0);
                        description += "D: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // This is the same read as D32_FLOAT, labelled R instead of D.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_FLOAT: {
                        byte[] floatData = new byte[4];

                        const int SIZEOF_FLOAT = sizeof(float);

                        rawIndex = Consume(floatData, SIZEOF_FLOAT, data, rawIndex);
                        float f = System.BitConverter.ToSingle(floatData, 0);
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_UINT: {
                        byte[] intData = new byte[4];

                        const int SIZEOF_UINT = sizeof(uint);

                        rawIndex = Consume(intData, SIZEOF_UINT, data, rawIndex);
                        uint u = System.BitConverter.ToUInt32(intData, 0);
                        description += "R: " + u.ToString() + " ";
                        vals.Add(u.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_SINT: {
                        byte[] intData = new byte[4];

                        const int SIZEOF_INT = sizeof(int);

                        rawIndex = Consume(intData, SIZEOF_INT, data, rawIndex);
                        int i = System.BitConverter.ToInt32(intData, 0);
                        description += "R: " + i.ToString() + " ";
                        vals.Add(i.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R24G8_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // Four bytes per pixel: three depth bytes, then one stencil byte.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D24_UNORM_S8_UINT: {
                        byte[] returnBytes = new byte[4];

                        rawIndex = Consume(returnBytes, 3, data, rawIndex);
                        // Consume filled bytes 0 to 2 of a fresh buffer, so byte 3 is still zero
                        // and the uint holds just the 24-bit depth.
                        uint val = System.BitConverter.ToUInt32(returnBytes, 0);
                        // For example, a stored 0xFFFFFF gives exactly 1, and 0 gives 0.
                        float fDepth = (float)val / (float)0xFFFFFF;
                        description += "D: " + fDepth.ToString() + " ";
                        vals.Add(fDepth.ToString());

                        // rawIndex already points past the depth bytes, so this reads the fourth
                        // byte of the pixel.
                        val = (uint)data[rawIndex++];
                        description += "S: " + val.ToString() + " ";
                        vals.Add(val.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R24_UNORM_X8_TYPELESS: {
                        byte[] returnBytes = new byte[4];

                        rawIndex = Consume(returnBytes, 3, data, rawIndex);
                        // The fourth byte is read before the depth is converted. The order makes
                        // no difference, because Consume has already moved rawIndex past the depth
                        // bytes and the buffer holds them.
                        byte xVal = (byte)data[rawIndex++];
                        float f = (float)System.BitConverter.ToUInt32(returnBytes, 0) / (float)0xFFFFFF;
                        // This case appends its text with no trailing space. The closing
                        // parenthesis is added after the switch.
                        description += "R: " + f.ToString() + " X: " + xVal.ToString();
                        vals.Add(f.ToString());
                        vals.Add(xVal.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_X24_TYPELESS_G8_UINT: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_UNORM: {
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_UINT: {
                        // Both bytes are read first, and the branches below only decide whether
                        // and how they are labelled.
                        byte rVal = data[rawIndex++];
                        byte gVal = data[rawIndex++];

                        // For GL images, only the three named formats produce any channels. Any
                        // other GL format name leaves vals empty for this pixel.
                        if (isGL) {
                            if (strFormatName == "GL_LUMINANCE8_ALPHA8") {
                                description += "L: " + rVal.ToString();
                                vals.Add(rVal.ToString());
                                description += "A: " + gVal.ToString();
                                vals.Add(gVal.ToString());
                            } else if (strFormatName == "GL_COMPRESSED_RED_RGTC1" || strFormatName == "GL_COMPRESSED_RG_RGTC2") {
                                description += "R: " + rVal.ToString();
                                vals.Add(rVal.ToString());
                                description += "G: " + gVal.ToString();
                                vals.Add(gVal.ToString());
                            }
                        } else {
                            // Non-GL images always show the two bytes as R and G integers, with no
                            // check of the format name.
                            description += "R: " + rVal.ToString();
                            vals.Add(rVal.ToString());
                            description += "G: " + gVal.ToString();
                            vals.Add(gVal.ToString());
                        }

                        break;
                    }
                // As in the four-channel SNORM case, the text shows the normalised value while
                // vals receives the raw signed byte.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_SNORM: {
                        sbyte rVal = (sbyte)data[rawIndex++];
                        description += "R: " + (((float)rVal) / (double)sbyte.MaxValue).ToString() + " ";
                        vals.Add(rVal.ToString());

                        sbyte gVal = (sbyte)data[rawIndex++];
                        description += "G: " + (((float)gVal) / (double)sbyte.MaxValue).ToString() + " ";
                        vals.Add(gVal.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_SINT: {
                        sbyte rVal = (sbyte)data[rawIndex++];
                        sbyte gVal = (sbyte)data[rawIndex++];

                        // A signed GL image whose name is not one of the two listed RGTC formats
                        // produces no channel values.
                        if (isGL) {
                            if (strFormatName == "GL_COMPRESSED_SIGNED_RED_RGTC1" || strFormatName == "GL_COMPRESSED_SIGNED_RG_RGTC2") {
                                description += "R: " + rVal.ToString() + " ";
                                vals.Add(rVal.ToString());
                                description += "G: " + gVal.ToString() + " ";
                                vals.Add(gVal.ToString());
                            }
                        } else {
                            description += "R: " + rVal.ToString() + " ";
                            vals.Add(rVal.ToString());
                            description += "G: " + gVal.ToString() + " ";
                            vals.Add(gVal.ToString());
                        }

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // One half-precision channel, 2 bytes per pixel.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_FLOAT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        Half half = Half.ToHalf(bytes, 0);
                        description += ("R: " + half.ToString() + " ");
                        vals.Add(half.ToString());

                        break;
                    }
                // For example, a stored 65535 shows as 1 and 32768 shows as about 0.500008.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D16_UNORM: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];
                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        float f = (float)System.BitConverter.ToUInt16(bytes, 0);
                        f /= (float)UInt16.MaxValue;
                        description += "D: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_UNORM: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];
                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        float f = (float)System.BitConverter.ToUInt16(bytes, 0);
                        f /= (float)UInt16.MaxValue;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // A raw 16-bit integer with no normalisation.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_UINT: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];
                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        UInt16 shortVal = System.BitConverter.ToUInt16(bytes, 0);
                        description += "R: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        break;
                    }
                // Dividing by 32767 maps 32767 to exactly 1, while -32768 comes out slightly below
                // -1.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_SNORM: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];
                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        float f = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // A signed 16-bit integer with no normalisation.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_SINT: {
                        const int SIZE = 2;

                        byte[] bytes = new byte[4];

                        rawIndex = Consume(bytes, SIZE, data, rawIndex);
                        Int16 shortVal = System.BitConverter.ToInt16(bytes, 0);
                        description += "R: " + shortVal.ToString() + " ";
                        vals.Add(shortVal.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }

                // For example, 255 shows as 1 and 51 shows as 0.2.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8_UNORM: {

                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // The byte is shown as an integer from 0 to 255.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8_UINT: {
                        byte rVal = data[rawIndex++];
                        description += "R: " + rVal.ToString() + " ";
                        vals.Add(rVal.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8_SNORM: {
                        // Unlike the two- and four-channel SNORM cases, vals here receives the
                        // normalised float rather than the raw byte. For example, -127 gives -1.
                        float f = (float)((sbyte)data[rawIndex++]) / (float)sbyte.MaxValue;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // The byte is reinterpreted as signed, so 0xFF shows as -1.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8_SINT: {
                        sbyte rVal = (sbyte)data[rawIndex++];
                        description += "R: " + rVal.ToString() + " ";
                        vals.Add(rVal.ToString());

                        break;
                    }
                // The single byte is labelled A and normalised like the other 8-bit UNORM cases.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_A8_UNORM: {
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "A: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R1_UNORM: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R9G9B9E5_SHAREDEXP: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // Reads four bytes in memory order and labels them R, G, B, G. The second G is the
                // value packed for the neighbouring pixel.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_B8G8_UNORM: {
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // The same four-byte pair as above in the other packing order: G, R, G, B.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_G8R8_G8B8_UNORM: {
                        // The labels G, R, G, B follow this format's byte order in memory, and
                        // vals receives four entries in that order.
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // These formats are listed so that they produce the standard "Unsupported DXGI
                // Format" text. Without them they would fall into the default branch and be shown
                // as unknown.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC1_TYPELESS:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC1_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC1_UNORM_SRGB:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC2_TYPELESS:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC2_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC2_UNORM_SRGB:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC3_TYPELESS:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC3_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC3_UNORM_SRGB:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC4_TYPELESS:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC4_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC4_SNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC5_TYPELESS:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC5_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC5_SNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B5G6R5_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B5G5R5A1_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_AYUV:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_Y410:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_Y416:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_NV12:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_P010:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_P016:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_420_OPAQUE:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_YUY2:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_Y210:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_Y216:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_NV11:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_AI44:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_IA44:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_P8:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_A8P8:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B4G4R4A4_UNORM: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // The labels follow memory order B, G, R, A, so vals receives blue first and alpha
                // last.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM: {
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "A: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // The fourth byte is labelled X but is still normalised and pushed to vals, so
                // callers get four entries.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8X8_UNORM: {
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "X: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R10G10B10_XR_BIAS_A2_UNORM: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // The sRGB variant uses the same linear division by 255 as the UNORM case. No
                // gamma conversion is applied.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM_SRGB: {
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "A: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8X8_TYPELESS: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // This is the same as the sRGB BGRA case, with the fourth byte labelled X.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8X8_UNORM_SRGB: {
                        float f = (float)data[rawIndex++] / 255.0f;
                        description += "B: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "G: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "R: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        f = (float)data[rawIndex++] / 255.0f;
                        description += "X: " + f.ToString() + " ";
                        vals.Add(f.ToString());

                        break;
                    }
                // BC6H and BC7 are listed here for the same "Unsupported" output as the other
                // block formats.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC6H_TYPELESS:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC6H_UF16:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC6H_SF16:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC7_TYPELESS:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC7_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_BC7_UNORM_SRGB: {
                        description += "Unsupported DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
                // Enum values not listed above land here. They get "Unknown" in the text but the
                // same "Unsupported" entry in vals.
                default: {
                        // Only this branch writes "Unknown". Every listed format that is not
                        // decoded writes "Unsupported DXGI Format".
                        description += "Unknown DXGI Format";
                        vals.Add("Unsupported");
                        break;
                    }
            }

            // Every path that passed the range checks reaches this line, including the unsupported
            // formats.
            description += ")";

            return description;
        }

        /// <summary>
        /// This is the width from the last Set, or 0 after Cleanup or before any Set.
        /// </summary>
        public int GetWidth() {
            return width;
        }

        /// <summary>
        /// This is the height from the last Set, or 0 after Cleanup or before any Set.
        /// </summary>
        public int GetHeight() {
            return height;
        }

        /// <summary>
        /// This is the size of the BGRA buffer that GetBitmapBytes fills, 4 bytes per pixel. For
        /// example, 256x128 needs 131072 bytes. The product is computed in int before the widening
        /// to long.
        /// </summary>
        public long GetBitmapDataLength() {
            return width * height * 4;
        }

        /// <summary>
        /// byteData must be allocated by the caller with at least GetBitmapDataLength() bytes. The
        /// scale and bias arrive in normalised units, and each format case converts them to byte
        /// units as it needs.
        /// </summary>
        public bool GetBitmapBytes(DDSHeader ddsHeader, float scale, float bias, out string strError, byte[] byteData, bool autoRange) {
            // The header supplies the format, the GL flag and the format name. The name is only
            // compared in the cases that branch on GL format names.
            return GetBGRAbytes(ddsHeader.GetDXGIFormat(), scale, bias, out strError, byteData, ddsHeader.GLImage, ddsHeader.GetDXGIFormatName(), autoRange);
        }
        
        /// <summary>
        /// Copies byteCount bytes into the start of returnBytes and returns the advanced source
        /// index. Bytes past byteCount in returnBytes keep whatever an earlier call left there.
        /// </summary>
        private int Consume(byte[] returnBytes, int byteCount, byte[] inputData, int index) {
            // byteCount must not exceed returnBytes.Length. Each caller in this file passes at
            // most the length of its scratch buffer. A read past the end of inputData throws
            // IndexOutOfRangeException.
            for (int i=0; i<byteCount; ++i) {
                returnBytes[i] = inputData[index++];
            }            

            // Callers assign the returned index back to their cursor. Without that, the next read
            // would start at the same bytes again.
            return index;
        }

        /// <summary>
        /// Skips values of 0 or less for the minimum and exactly 1.0 for the maximum. Cleared depth
        /// (1.0) and zero depth therefore do not stretch the range. For example, depths {0, 0.4,
        /// 0.6, 1} record min 0.4 and max 0.6.
        /// </summary>
        private void RecordMinMax(float val) {
            // The strict test against 0 skips zero and negative values. NaN fails both
            // comparisons, so NaN is never recorded as either end.
            if (val < minVal && val > 0.0f) {
                minVal = val;
            }
            // Only exactly 1.0 is skipped. A value such as 0.99999 still counts, and values above
            // 1 are recorded too.
            if (val > maxVal && val != 1.0f) {
                maxVal = val;
            }
        }

        /// <summary>
        /// Writes each pixel as 4 bytes in the order B, G, R, A. That order matches a 32bpp ARGB
        /// GDI+ bitmap on little-endian Windows. Every path maps a value with (v + bias) * scale,
        /// then clamps it to 0..255 and truncates.
        /// </summary>
        private bool GetBGRAbytes(DDSPixelFormat.DXGI_FORMAT dxgiFormat, float scale, float bias, out string strError, byte[] byteData, bool isGL, string dxgiFormatName, bool autoRange) {
            // On success strError stays empty. Only the R32G32B32A32_TYPELESS case fills it.
            strError = System.String.Empty;

            // Each case computes its own pixel count from data.Length and writes four bytes per
            // pixel from the start of byteData. byteData must therefore hold at least pixelCount *
            // 4 bytes for the case taken.
            switch (dxgiFormat) {
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_TYPELESS: {
                        strError = "DDSMip: GetARGBbytes() Unsupported format DXGI_FORMAT_R32G32B32A32_TYPELESS.";
                        return false;
                    }
                // Sixteen bytes per source pixel: four floats in memory order R, G, B, A, all
                // mapped with the same scale and bias.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32B32A32_FLOAT: {
                        byte[] floatData = new byte[4];

                        const int SIZEOF_FLOAT = sizeof(float);

                        // The pixel count comes from the data length, not from width * height.
                        // Trailing bytes that do not fill a whole pixel are ignored.
                        int pixelsByteLength = data.Length;
                        // For example, 64 bytes give 4 pixels, and 70 bytes also give 4.
                        int pixelCount = pixelsByteLength / (SIZEOF_FLOAT * 4);

                        long byteDataIndex = 0;
                        int srcDataIndex = 0;
                        // Scale is folded into byte units once, so that (v + bias) * scale lands
                        // directly in 0..255. For example, with scale 1 and bias 0, a value of 0.5
                        // becomes 127.
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            // Each 4-byte Consume overwrites all of floatData, so no bytes from
                            // the previous channel carry over.
                            srcDataIndex = Consume(floatData, SIZEOF_FLOAT, data, srcDataIndex);
                            float val = System.BitConverter.ToSingle(floatData, 0);
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            // The cast truncates, so 254.9 becomes 254. Only values of 255 or more
                            // before the cast produce 255.
                            byte rByte = (byte)val;

                            srcDataIndex = Consume(floatData, SIZEOF_FLOAT, data, srcDataIndex);
                            val = System.BitConverter.ToSingle(floatData, 0);
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte gByte = (byte)val;

                            srcDataIndex = Consume(floatData, SIZEOF_FLOAT, data, srcDataIndex);
                            val = System.BitConverter.ToSingle(floatData, 0);
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte bByte = (byte)val;

                            srcDataIndex = Consume(floatData, SIZEOF_FLOAT, data, srcDataIndex);
                            val = System.BitConverter.ToSingle(floatData, 0);
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte aByte = (byte)val;

                            // The channels were read as R, G, B, A and are written as B, G, R, A,
                            // which swaps red and blue relative to the source order.
                            byteData[byteDataIndex++] = bByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = aByte;
                        }
                    }
                    return true;
                // Eight bytes per pixel: four half-precision channels, converted to float and then
                // put through the same mapping as the 32-bit float case.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_FLOAT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        int pixelsByteLength = data.Length;
                        int pixelCount = pixelsByteLength / (SIZE * 4);

                        long byteDataIndex = 0;
                        int srcDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            Half half = Half.ToHalf(bytes, 0);
                            // From here the value follows the float path: the bias is added, the
                            // value is multiplied by the scale already in byte units, then clamped
                            // and truncated.
                            float val = (float)half;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            half = Half.ToHalf(bytes, 0);
                            val = (float)half;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte gByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            half = Half.ToHalf(bytes, 0);
                            val = (float)half;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte bByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            half = Half.ToHalf(bytes, 0);
                            val = (float)half;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte aByte = (byte)val;

                            byteData[byteDataIndex++] = bByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = aByte;
                        }
                    }
                    return true;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16B16A16_SNORM: {
                        const int SIZE = 2;

                        // A 2-byte buffer is enough here because each component is exactly 2
                        // bytes.
                        byte[] bytes = new byte[2];

                        // Eight bytes per pixel: four signed 16-bit channels.
                        int pixelsByteLength = data.Length;
                        int pixelCount = pixelsByteLength / (SIZE * 4);

                        long byteDataIndex = 0;
                        int srcDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            // For example, a stored 16384 gives about 0.50002. The next two steps
                            // turn that into about 0.75001, and with scale 1 and bias 0 it becomes
                            // byte 191.
                            float snorm = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                            // The value is shifted from -1..1 to 0..1 before scale and bias are
                            // applied. For example, -1 maps to 0 and 1 maps to 1.
                            snorm += 1.0f;
                            snorm *= 0.5f;
                            snorm += bias;
                            snorm *= scale;
                            snorm = snorm < 0 ? 0 : snorm;
                            snorm = snorm > 255.0f ? 255.0f : snorm;
                            byte rByte = (byte)snorm;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            snorm = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                            snorm += 1.0f;
                            snorm *= 0.5f;
                            snorm += bias;
                            snorm *= scale;
                            snorm = snorm < 0 ? 0 : snorm;
                            snorm = snorm > 255.0f ? 255.0f : snorm;
                            byte gByte = (byte)snorm;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            snorm = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                            snorm += 1.0f;
                            snorm *= 0.5f;
                            snorm += bias;
                            snorm *= scale;
                            snorm = snorm < 0 ? 0 : snorm;
                            snorm = snorm > 255.0f ? 255.0f : snorm;
                            byte bByte = (byte)snorm;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            snorm = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                            snorm += 1.0f;
                            snorm *= 0.5f;
                            snorm += bias;
                            snorm *= scale;
                            snorm = snorm < 0 ? 0 : snorm;
                            snorm = snorm > 255.0f ? 255.0f : snorm;
                            byte aByte = (byte)snorm;

                            // The channels are written as B, G, R, A after being read as R, G, B,
                            // A.
                            byteData[byteDataIndex++] = bByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = aByte;
                        }
                    }
                    return true;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32_FLOAT: {
                        byte[] bytes = new byte[4];

                        const int SIZEOF_FLOAT = sizeof(float);

                        int pixelsByteLength = data.Length;
                        // Eight bytes per pixel: two 4-byte floats.
                        int pixelCount = pixelsByteLength / (SIZEOF_FLOAT * 2);

                        long byteDataIndex = 0;
                        int srcDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            // Blue is written as 0 first. Green and red are then stored in the
                            // order they are listed below.
                            byteData[byteDataIndex++] = 0;

                            srcDataIndex = Consume(bytes, SIZEOF_FLOAT, data, srcDataIndex);
                            float val = System.BitConverter.ToSingle(bytes, 0);
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            // The first float goes into gByte and the second into rByte. The
                            // writes below put gByte in the red slot and rByte in the green slot,
                            // so the first channel is shown as red.
                            byte gByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZEOF_FLOAT, data, srcDataIndex);
                            val = System.BitConverter.ToSingle(bytes, 0);
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rByte = (byte)val;

                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = 255;
                        }
                    }
                    // Returning here has the same effect as breaking to the final return true.
                    return true;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32G32_SINT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = sizeof(int);

                        int pixelsByteLength = data.Length;
                        // Eight bytes per pixel: two signed 32-bit channels.
                        int pixelCount = pixelsByteLength / (SIZE * 2);

                        int srcDataIndex = 0;
                        long byteDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            // Widening to long avoids overflow when Int32.MaxValue is added. The
                            // result is 0..2 for the full int range, and the next line halves it
                            // to 0..1. For example, 0 maps to about 0.5.
                            float val = (float)((long)System.BitConverter.ToInt32(bytes, 0) + (long)Int32.MaxValue) / (float)Int32.MaxValue;
                            val *= 0.5f;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            // As in the float case, the writes below put the first value in the
                            // red slot and the second in the green slot.
                            byte gByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            val = (float)((long)System.BitConverter.ToInt32(bytes, 0) + (long)Int32.MaxValue) / (float)Int32.MaxValue;
                            val *= 0.5f;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rByte = (byte)val;

                            // The stored order is B = 0, then rByte in the G slot and gByte in the
                            // R slot, so the displayed colours are swapped relative to the names.
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = 255;
                        }

                        // The break leads to the final return true.
                        break;
                    }
                // The conversion makes two passes over the data. The first only records the depth
                // range. The second converts, using either the caller's scale and bias or the ones
                // derived from that range.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_FLOAT_X8X24_TYPELESS: {
                        byte[] bytes = new byte[4];

                        int srcDataIndex = 0;
                        long byteDataIndex = 0;

                        int pixelsByteLength = data.Length;
                        // Each pixel is 8 bytes, and only the first 4 hold the depth float.
                        int pixelCount = pixelsByteLength / 8;
                        // The range is reset before each recording, so GetRange reflects only this
                        // mip after the conversion.
                        minVal = Single.MaxValue;
                        maxVal = Single.MinValue;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, 4, data, srcDataIndex);
                            float depth = System.BitConverter.ToSingle(bytes, 0);
                            // This pass writes nothing to byteData. It only moves minVal and
                            // maxVal.
                            RecordMinMax(depth);
                        }

                        // With autoRange, the caller's scale and bias are replaced by values that
                        // stretch the recorded depth range to the full 0..255.
                        if (autoRange) {
                            // autoRange replaces the caller's values. GetScaleAndBias may also
                            // reset minVal and maxVal to 0 and 1, and GetRange then reports those.
                            GetScaleAndBias(out scale, out bias);
                        }

                        // The second pass starts again at the first byte, so it reads the same
                        // pixels a second time.
                        srcDataIndex = 0;
                        // adjDepth puts depth straight into byte units. For example, with scale 5
                        // and bias -0.4, a depth of 0.5 becomes (0.5 - 0.4) * 1275, about 127.
                        float adjDepth = scale * 255.0f;
                        // maskScale is bias in byte units. It is added to the stencil byte before
                        // the stencil is multiplied by the unscaled scale.
                        float maskScale = bias * 255.0f;

                        // Each iteration consumes 4, 1 and 3 bytes, which is exactly one 8-byte
                        // pixel.
                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, 4, data, srcDataIndex);
                            float depth = System.BitConverter.ToSingle(bytes, 0);
                            depth += bias;
                            depth *= adjDepth;
                            depth = depth < 0 ? 0 : depth;
                            depth = depth > 255.0f ? 255.0f : depth;

                            srcDataIndex = Consume(bytes, 1, data, srcDataIndex);
                            // With scale 5 and bias -0.4, maskScale is -102. Stencil 10 then gives
                            // (10 - 102) * 5 and clamps to 0, while stencil 200 gives 490 and
                            // clamps to 255.
                            float stencil = bytes[0];
                            stencil += maskScale;
                            stencil *= scale;
                            stencil = stencil < 0 ? 0 : stencil;
                            stencil = stencil > 255.0f ? 255.0f : stencil;

                            srcDataIndex = Consume(bytes, 3, data, srcDataIndex);
                            // The 24-bit field is first brought to 0..255, with the mask dropping
                            // the fourth byte left from the depth float. The bias is then added in
                            // normalised units and the plain scale applied. With scale 1 and bias
                            // 0, 0xFFFFFF gives 255.
                            float xVal = (float)(System.BitConverter.ToUInt32(bytes, 0) & 0xFFFFFF) / (float)0xFFFFFF * 255.0f;
                            xVal += bias;
                            xVal *= scale;
                            xVal = xVal < 0 ? 0 : xVal;
                            xVal = xVal > 255.0f ? 255.0f : xVal;

                            // Output layout: B = the 3-byte field, G = stencil, R = depth, and
                            // alpha is opaque.
                            byteData[byteDataIndex++] = (byte)xVal;
                            byteData[byteDataIndex++] = (byte)stencil;
                            byteData[byteDataIndex++] = (byte)depth;
                            byteData[byteDataIndex++] = 255;
                        }

                        break;
                    }
                // This uses the same two passes, the same scale and bias handling and the same B,
                // G, R, A layout as the case above.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT_S8X24_UINT: {
                        byte[] bytes = new byte[4];

                        int srcDataIndex = 0;
                        long byteDataIndex = 0;

                        int pixelsByteLength = data.Length;
                        int pixelCount = pixelsByteLength / 8;
                        minVal = Single.MaxValue;
                        maxVal = Single.MinValue;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, 4, data, srcDataIndex);
                            float depth = System.BitConverter.ToSingle(bytes, 0);
                            RecordMinMax(depth);
                        }

                        // As above, the derived scale and bias replace the caller's values only
                        // when autoRange is set.
                        if (autoRange) {
                            GetScaleAndBias(out scale, out bias);
                        }

                        srcDataIndex = 0;
                        float adjDepth = scale * 255.0f;
                        float maskScale = bias * 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, 4, data, srcDataIndex);
                            float depth = System.BitConverter.ToSingle(bytes, 0);
                            depth += bias;
                            depth *= adjDepth;
                            depth = depth < 0 ? 0 : depth;
                            depth = depth > 255.0f ? 255.0f : depth;

                            srcDataIndex = Consume(bytes, 1, data, srcDataIndex);
                            float stencil = bytes[0];
                            stencil += maskScale;
                            stencil *= scale;
                            stencil = stencil < 0 ? 0 : stencil;
                            stencil = stencil > 255.0f ? 255.0f : stencil;

                            srcDataIndex = Consume(bytes, 3, data, srcDataIndex);
                            float xVal = (float)(System.BitConverter.ToUInt32(bytes, 0) & 0xFFFFFF) / (float)0xFFFFFF * 255.0f;
                            xVal += bias;
                            xVal *= scale;
                            xVal = xVal < 0 ? 0 : xVal;
                            xVal = xVal > 255.0f ? 255.0f : xVal;

                            // Blue carries the 24-bit field, green the stencil and red the depth,
                            // and alpha is opaque.
                            byteData[byteDataIndex++] = (byte)xVal;
                            byteData[byteDataIndex++] = (byte)stencil;
                            byteData[byteDataIndex++] = (byte)depth;
                            byteData[byteDataIndex++] = 255;
                        }

                        break;
                    }
                // Bytes are handled as RGBA, the same as R8G8B8A8_UNORM below. Bytes 2, 1, 0 and 3
                // are written out to form BGRA.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_UNKNOWN: {
                        // Four bytes per pixel. This case runs the same loop as the R8G8B8A8_UNORM
                        // case below.
                        int pixelCount = data.Length / 4;
                        long byteDataIndex = 0;
                        int srcIndex = 0;

                        // The bias is converted to byte units because the data is used as 0..255
                        // directly. Scale is not multiplied by 255 here.
                        bias *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            // For example, with scale 2 and bias 0, a byte of 200 gives 400 and
                            // clamps to 255. With scale 1 and bias 0, every byte passes through
                            // unchanged.
                            float val = (((float)data[srcIndex + 2]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = (((float)data[srcIndex + 1]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = (((float)data[srcIndex + 0]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = (((float)data[srcIndex + 3]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            // The source moves on by one whole pixel after the four indexed reads.
                            srcIndex += 4;
                        }
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UNORM: // Explicit fall-through
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UNORM_SRGB: {
                        int pixelCount = data.Length / 4;
                        long byteDataIndex = 0;
                        int srcIndex = 0;
                        // For example, with bias -0.5 and scale 1, the bias becomes -127.5, so a
                        // byte of 200 maps to 72 after truncation.
                        bias *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            // Source offsets 2, 1, 0 and 3 swap R and B to produce B, G, R, A
                            // order.
                            float val = (((float)data[srcIndex + 2]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = (((float)data[srcIndex + 1]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = (((float)data[srcIndex + 0]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = (((float)data[srcIndex + 3]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;


                            // srcIndex moves only here. The reads above use fixed offsets from it.
                            srcIndex += 4;
                        }
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_UINT: {
                        // The reads advance srcIndex one byte at a time in R, G, B, A order, and
                        // the writes below reorder the values to B, G, R, A.
                        long dstIndex = 0;
                        int srcIndex = 0;
                        int pixelCount = data.Length / 4;
                        bias *= 255.0f;
                        float val = 0;

                        for (int i = 0; i < pixelCount; ++i) {
                            // The raw integers are treated as byte values from 0 to 255, so the
                            // mapping is the same as for UNORM bytes.
                            val = ((float)data[srcIndex++] + bias) * scale;
                            val = val < 0.0f ? 0.0f : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rVal = (byte)val;

                            val = ((float)data[srcIndex++] + bias) * scale;
                            val = val < 0.0f ? 0.0f : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte gVal = (byte)val;

                            val = ((float)data[srcIndex++] + bias) * scale;
                            val = val < 0.0f ? 0.0f : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte bVal = (byte)val;

                            val = ((float)data[srcIndex++] + bias) * scale;
                            val = val < 0.0f ? 0.0f : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte aVal = (byte)val;

                            byteData[dstIndex++] = bVal;
                            byteData[dstIndex++] = gVal;
                            byteData[dstIndex++] = rVal;
                            byteData[dstIndex++] = aVal;
                        }
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8B8A8_SNORM: {
                        int pixelCount = data.Length / 4;
                        long byteDataIndex = 0;
                        bias *= 255.0f;
                        int srcIndex = 0;

                        // Four bytes per pixel, read at fixed offsets so that blue comes first.
                        for (int i = 0; i < pixelCount; ++i) {
                            // Adding 127 in int shifts the signed byte up. For example, 0 gives
                            // 127 and 1 gives 128.
                            float val = ((float)((sbyte)data[srcIndex + 2] + sbyte.MaxValue) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            // For example, with scale 1 and bias 0, -128 gives -1 and clamps to 0,
                            // and 127 gives 254.
                            val = ((float)((sbyte)data[srcIndex + 1] + sbyte.MaxValue) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = ((float)((sbyte)data[srcIndex + 0] + sbyte.MaxValue) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = ((float)((sbyte)data[srcIndex + 3] + sbyte.MaxValue) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;
                            // srcIndex moves on by a whole pixel after the four reads.
                            srcIndex += 4;
                        }
                    }
                    break;
                // TYPELESS is decoded as half floats, the same as the FLOAT case.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_TYPELESS: // Explicit fall-through
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_FLOAT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        int pixelsByteLength = data.Length;
                        // Each pixel is two 2-byte halves, so the stride is 4 bytes.
                        int pixelCount = pixelsByteLength / (SIZE * 2);

                        int srcDataIndex = 0;
                        scale *= 255.0f;
                        long byteDataIndex = 0;

                        // Each pixel is two halves, read through a 4-byte scratch buffer in which
                        // only the first two bytes change.
                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            Half half = Half.ToHalf(bytes, 0);
                            float val = (float)half;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            // The first half goes into gByte, which the writes below place in the
                            // red slot. The first channel therefore shows as red and the second as
                            // green.
                            byte gByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            half = Half.ToHalf(bytes, 0);
                            val = (float)half;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rByte = (byte)val;

                            // Blue is zero and alpha is opaque, since the format has only two
                            // channels.
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = 255;
                        }
                    }
                    break;
                // Two 16-bit channels are normalised by 65535 and placed in the same slots as in
                // the half-float case.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_UNORM: {
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        int pixelsByteLength = data.Length;
                        int pixelCount = pixelsByteLength / (SIZE * 2);

                        int srcDataIndex = 0;
                        long byteDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            // For example, a stored 65535 gives 1, which with scale 1 and bias 0
                            // becomes 255.
                            float val = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte gByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            val = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rByte = (byte)val;

                            // gByte, which holds the first channel, lands in the red slot.
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = 255;
                        }
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_UINT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        int pixelsByteLength = data.Length;
                        int pixelCount = pixelsByteLength / (SIZE * 2);

                        int srcDataIndex = 0;
                        scale *= 255.0f;
                        long byteDataIndex = 0;

                        for (int i = 0; i < pixelCount; ++i) {

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            // This UINT case divides by 65535 just like UNORM, so the display
                            // brightness is relative to the full 16-bit range.
                            float val = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            // Through the writes below, the first value again ends up in the red
                            // slot.
                            byte gByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            val = (float)System.BitConverter.ToUInt16(bytes, 0) / (float)UInt16.MaxValue;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rByte = (byte)val;

                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = 255;
                        }
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_SNORM: {
                        const int SIZE = 2;

                        // A 2-byte buffer is enough because each component is exactly 2 bytes.
                        byte[] bytes = new byte[2];

                        int pixelsByteLength = data.Length;
                        int pixelCount = pixelsByteLength / (SIZE * 2);

                        long byteDataIndex = 0;
                        int srcDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            // As in the four-channel case, the value is shifted from -1..1 to 0..1
                            // before the bias and scale are applied.
                            float snorm = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                            snorm += 1.0f;
                            snorm *= 0.5f;
                            snorm += bias;
                            snorm *= scale;
                            snorm = snorm < 0 ? 0 : snorm;
                            snorm = snorm > 255.0f ? 255.0f : snorm;
                            byte gByte = (byte)snorm;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            snorm = (float)System.BitConverter.ToInt16(bytes, 0) / (float)Int16.MaxValue;
                            snorm += 1.0f;
                            snorm *= 0.5f;
                            snorm += bias;
                            snorm *= scale;
                            snorm = snorm < 0 ? 0 : snorm;
                            snorm = snorm > 255.0f ? 255.0f : snorm;
                            byte rByte = (byte)snorm;

                            // Blue is zero, the second channel goes to green and the first to red,
                            // and alpha is opaque.
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = 255;
                        }
                    }

                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16G16_SINT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        int pixelsByteLength = data.Length;
                        // Four bytes per pixel: two signed 16-bit channels.
                        int pixelCount = pixelsByteLength / (SIZE * 2);

                        int srcDataIndex = 0;
                        long byteDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);

                            // The value is biased by +32767 and halved into 0..1. For example,
                            // -32767 gives 0 and 32767 gives 1.
                            float val = (float)((long)System.BitConverter.ToInt16(bytes, 0) + (long)Int16.MaxValue) / (float)Int16.MaxValue;
                            val *= 0.5f;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte gByte = (byte)val;

                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            val = (float)((long)System.BitConverter.ToInt16(bytes, 0) + (long)Int16.MaxValue) / (float)Int16.MaxValue;
                            val *= 0.5f;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rByte = (byte)val;

                            // This uses the same slot arrangement as the other two-channel cases:
                            // first channel in red, second in green.
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = 255;
                        }

                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D32_FLOAT: {
                        byte[] bytes = new byte[4];

                        int srcDataIndex = 0;
                        long byteDataIndex = 0;
                        // Auto-range works the same way here as in the other depth formats:
                        // record, optionally rescale, then convert.
                        int pixelCount = data.Length / 4;
                        // Resetting first makes the range reflect only this level. The first pass
                        // reads one float every 4 bytes, which matches this format's pixel size.
                        minVal = Single.MaxValue;
                        maxVal = Single.MinValue;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, 4, data, srcDataIndex);
                            float depth = System.BitConverter.ToSingle(bytes, 0);
                            RecordMinMax(depth);
                        }

                        if (autoRange) {
                            GetScaleAndBias(out scale, out bias);
                        }

                        srcDataIndex = 0;
                        // The multiply comes after the possible autoRange call, so it also
                        // converts a derived scale into byte units. For example, a min of 0.4 and
                        // a max of 0.6 give scale 5, which becomes 1275.
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, 4, data, srcDataIndex);
                            float depth = System.BitConverter.ToSingle(bytes, 0);
                            depth += bias;
                            depth *= scale;
                            depth = depth < 0 ? 0 : depth;
                            depth = depth > 255.0f ? 255.0f : depth;

                            // Depth goes to the red channel only. Blue and green are zero and
                            // alpha is opaque.
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = (byte)depth;
                            byteData[byteDataIndex++] = 255;
                        }
                    }
                    break;
                // Unlike D32_FLOAT, this case records no range and ignores autoRange, so the
                // caller's scale and bias are always used.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_FLOAT: {
                        byte[] bytes = new byte[4];

                        int totalBytesSrc = data.Length;
                        long dstIndex = 0;
                        int srcIndex = 0;
                        scale *= 255.0f;

                        int pixelCount = totalBytesSrc / 4;

                        for (int i = 0; i < pixelCount; ++i) {
                            // Blue and green are zero. The value goes to red below, and alpha is
                            // opaque.
                            byteData[dstIndex++] = 0;
                            byteData[dstIndex++] = 0;

                            srcIndex = Consume(bytes, 4, data, srcIndex);
                            float f = System.BitConverter.ToSingle(bytes, 0);
                            f += bias;
                            f *= scale;
                            f = f < 0 ? 0 : f;
                            f = f > 255.0f ? 255.0f : f;

                            byteData[dstIndex++] = (byte)f;
                            byteData[dstIndex++] = 255;
                        }
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_UINT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = sizeof(uint);

                        int pixelsByteLength = data.Length;
                        // Four bytes per pixel.
                        int pixelCount = pixelsByteLength / SIZE;

                        int srcDataIndex = 0;
                        long byteDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            // The value is normalised over the whole uint range. Small integers
                            // such as stencil IDs will therefore appear black.
                            float val = (float)System.BitConverter.ToUInt32(bytes, 0) / (float)UInt32.MaxValue;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte bByte = (byte)val;

                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = 0;
                            // bByte goes into the third byte, which is the red slot in B, G, R, A
                            // order.
                            byteData[byteDataIndex++] = bByte;
                            byteData[byteDataIndex++] = 255;
                        }

                        break;
                    }
                // Four bytes per pixel, read as signed integers.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R32_SINT: {
                        byte[] bytes = new byte[4];

                        const int SIZE = sizeof(Int32);

                        int pixelsByteLength = data.Length;
                        int pixelCount = pixelsByteLength / SIZE;

                        int srcDataIndex = 0;
                        long byteDataIndex = 0;
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            srcDataIndex = Consume(bytes, SIZE, data, srcDataIndex);
                            // For example, 0 maps to about 0.5 after the halving, and with scale 1
                            // and bias 0 that gives byte 127.
                            float val = (float)((long)System.BitConverter.ToInt32(bytes, 0) + (long)Int32.MaxValue) / (float)Int32.MaxValue;
                            val *= 0.5f;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            // This value is also written to the red slot below.
                            byte bByte = (byte)val;

                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = bByte;
                            byteData[byteDataIndex++] = 255;
                        }
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D24_UNORM_S8_UINT: {
                        byte[] bytes = new byte[4];

                        // Each pixel is 4 bytes, split into a 3-byte depth value and one trailing
                        // byte.
                        int pixelCount = data.Length / 4;
                        long byteDataIndex = 0;
                        int srcIndex = 0;
                        // The range is reset here, so GetRange afterwards reflects only this
                        // level.
                        minVal = Single.MaxValue;
                        maxVal = Single.MinValue;

                        for (int i = 0; i < pixelCount; ++i) {
                            // The 4-byte buffer only ever receives 3 bytes, so its fourth byte
                            // stays zero and ToUInt32 yields the 24-bit depth.
                            srcIndex = Consume(bytes, 3, data, srcIndex);
                            // A 24-bit depth normalised to 0..1. For example, 0x800000 gives about
                            // 0.50000003.
                            float depth = (float)System.BitConverter.ToUInt32(bytes, 0) / (float)0xFFFFFF;
                            RecordMinMax(depth);
                            // Skips the stencil byte so that the next Consume lands on the next
                            // pixel.
                            ++srcIndex;
                        }

                        if (autoRange) {
                            GetScaleAndBias(out scale, out bias);
                        }

                        // The second pass starts again from the first pixel.
                        srcIndex = 0;
                        // adjDepth and maskScale hold the same value. Depth and stencil are both
                        // brought into byte units with it.
                        float adjDepth = scale * 255.0f;
                        // The stencil is mapped with the same scale as depth. It is first
                        // normalised by 255 and then gets the depth bias added.
                        float maskScale = scale * 255.0f;

                        // For this GL format the fourth byte is not shown. Only depth is written,
                        // to red.
                        if (isGL && dxgiFormatName == "GL_DEPTH_COMPONENT24") {
                            // Depth goes to red only. Blue and green are zero and alpha is opaque.
                            for (int i = 0; i < pixelCount; ++i) {
                                srcIndex = Consume(bytes, 3, data, srcIndex);
                                float depth = (float)System.BitConverter.ToUInt32(bytes, 0) / (float)0xFFFFFF;
                                depth += bias;
                                depth *= adjDepth;
                                depth = depth < 0 ? 0 : depth;
                                depth = depth > 255.0f ? 255.0f : depth;

                                byteData[byteDataIndex++] = 0;
                                byteData[byteDataIndex++] = 0;
                                byteData[byteDataIndex++] = (byte)depth;
                                byteData[byteDataIndex++] = 255;

                                // The fourth byte is still skipped, so the next Consume lands on
                                // the next pixel.
                                ++srcIndex;
                            }
                        } else {
                            // Other GL names, and all non-GL images, show depth in red and a
                            // nonzero stencil in green.
                            for (int i = 0; i < pixelCount; ++i) {
                                srcIndex = Consume(bytes, 3, data, srcIndex);
                                float depth = (float)System.BitConverter.ToUInt32(bytes, 0) / (float)0xFFFFFF;
                                depth += bias;
                                depth *= adjDepth;
                                depth = depth < 0 ? 0 : depth;
                                depth = depth > 255.0f ? 255.0f : depth;

                                // Blue is always zero in this layout.
                                byteData[byteDataIndex++] = 0;

                                byte stencilVal = data[srcIndex++];
                                float stencilValFloat = 0.0f;
                                // Stencil 0 stays black, even if the bias would have lifted it.
                                if (stencilVal > 0) {
                                    // For example, with scale 1 and bias 0, a stencil of 255 gives
                                    // 255 and a stencil of 1 gives 1. With scale 5 and bias -0.4,
                                    // any stencil below 102 clamps to 0.
                                    stencilValFloat = (float)stencilVal / (float)0xFF;
                                    stencilValFloat += bias;
                                    stencilValFloat *= maskScale;
                                    stencilValFloat = stencilValFloat < 0 ? 0 : stencilValFloat;
                                    stencilValFloat = stencilValFloat > 255.0f ? 255.0f : stencilValFloat;
                                }

                                // The stencil goes to green and the depth to red, and alpha is
                                // opaque.
                                byteData[byteDataIndex++] = (byte)stencilValFloat;
                                byteData[byteDataIndex++] = (byte)depth;
                                byteData[byteDataIndex++] = 255;
                            }
                        }

                        break;
                    }
                // No range is recorded here, so minVal and maxVal keep whatever an earlier depth
                // conversion left in them.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R24_UNORM_X8_TYPELESS: {
                        byte[] bytes = new byte[4];

                        int pixelCount = data.Length / 4;
                        long byteDataIndex = 0;
                        int srcIndex = 0;
                        // In this case the range is not auto-detected. The caller's scale and bias
                        // are used as given.
                        float adjDepth = scale * 255.0f;

                        // Each iteration consumes the three depth bytes and then reads the fourth
                        // byte directly, four bytes per pixel.
                        for (int i = 0; i < pixelCount; ++i) {
                            srcIndex = Consume(bytes, 3, data, srcIndex);
                            // Only 3 bytes ever enter the fresh buffer, so its fourth byte stays
                            // zero and the uint holds just the 24-bit value.
                            float depth = (float)System.BitConverter.ToUInt32(bytes, 0) / (float)0xFFFFFF;
                            depth += bias;
                            depth *= adjDepth;
                            depth = depth < 0 ? 0 : depth;
                            depth = depth > 255.0f ? 255.0f : depth;

                            // Blue and green are zero, and depth goes to red.
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = (byte)depth;

                            // The fourth byte goes to alpha, using the byte-units form (b +
                            // bias*255) * scale. A byte of 255 with scale 1 stays opaque.
                            depth = ((float)data[srcIndex++] + bias * 255.0f) * scale;
                            depth = depth < 0 ? 0 : depth;
                            depth = depth > 255.0f ? 255.0f : depth;
                            byteData[byteDataIndex++] = (byte)depth;
                        }
                    }
                    break;
                // Two bytes per pixel. In the output, blue is zero and alpha is opaque.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_UNORM: {
                        int pixelCount = data.Length / 2;
                        long byteDataIndex = 0;
                        int srcDataIndex = 0;
                        for (int i = 0; i < pixelCount; ++i) {
                            // The raw byte is used with the bias in byte units. Scale is not
                            // multiplied by 255 because the source is already 0..255.
                            float val = ((float)data[srcDataIndex++] + bias * 255.0f) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte rByte = (byte)val;

                            val = ((float)data[srcDataIndex++] + bias * 255.0f) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byte gByte = (byte)val;

                            // The first byte goes to red and the second to green.
                            byteData[byteDataIndex++] = 0;
                            byteData[byteDataIndex++] = gByte;
                            byteData[byteDataIndex++] = rByte;
                            byteData[byteDataIndex++] = 255;
                        }
                        break; 
                    }
                // Two bytes per pixel, treated as values from 0 to 255 like UNORM bytes.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_UINT: {
                        long dstIndex = 0;
                        int srcIndex = 0;
                        int pixelCount = data.Length / 2;
                        bias *= 255.0f;
                        float val = 0;

                        // For a GL name other than the three listed, neither loop runs. byteData
                        // is left as it was, and the method still returns true.
                        if (isGL) {
                            // Luminance goes to red and alpha keeps the second byte, so a zero
                            // alpha makes the pixel transparent in the bitmap.
                            if (dxgiFormatName == "GL_LUMINANCE8_ALPHA8") {
                                // For example, with scale 1 and bias 0, a pair of 200 and 0 gives
                                // a red pixel with zero alpha.
                                for (int i = 0; i < pixelCount; ++i) {
                                    val = ((float)data[srcIndex++] + bias) * scale;
                                    val = val < 0.0f ? 0.0f : val;
                                    val = val > 255.0f ? 255.0f : val;
                                    byte lVal = (byte)val;

                                    val = ((float)data[srcIndex++] + bias) * scale;
                                    val = val < 0.0f ? 0.0f : val;
                                    val = val > 255.0f ? 255.0f : val;
                                    byte aVal = (byte)val;

                                    byteData[dstIndex++] = 0;
                                    byteData[dstIndex++] = 0;
                                    byteData[dstIndex++] = lVal;
                                    byteData[dstIndex++] = aVal;
                                }
                            } else if (dxgiFormatName == "GL_COMPRESSED_RED_RGTC1" || dxgiFormatName == "GL_COMPRESSED_RG_RGTC2") {
                                // The two bytes are shown as red and green. Blue is zero and alpha
                                // is opaque.
                                for (int i = 0; i < pixelCount; ++i) {
                                    val = ((float)data[srcIndex++] + bias) * scale;
                                    val = val < 0.0f ? 0.0f : val;
                                    val = val > 255.0f ? 255.0f : val;
                                    byte rVal = (byte)val;

                                    val = ((float)data[srcIndex++] + bias) * scale;
                                    val = val < 0.0f ? 0.0f : val;
                                    val = val > 255.0f ? 255.0f : val;
                                    byte gVal = (byte)val;

                                    byteData[dstIndex++] = 0;
                                    byteData[dstIndex++] = gVal;
                                    byteData[dstIndex++] = rVal;
                                    byteData[dstIndex++] = 255;
                                }
                            }
                        } else {
                            // Non-GL images use the same red and green arrangement as the RGTC
                            // branch, with no name check.
                            for (int i = 0; i < pixelCount; ++i) {
                                val = ((float)data[srcIndex++] + bias) * scale;
                                val = val < 0.0f ? 0.0f : val;
                                val = val > 255.0f ? 255.0f : val;
                                byte rVal = (byte)val;

                                val = ((float)data[srcIndex++] + bias) * scale;
                                val = val < 0.0f ? 0.0f : val;
                                val = val > 255.0f ? 255.0f : val;
                                byte gVal = (byte)val;

                                byteData[dstIndex++] = 0;
                                byteData[dstIndex++] = gVal;
                                byteData[dstIndex++] = rVal;
                                byteData[dstIndex++] = 255;
                            }
                        }
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8G8_SINT: {
                        int dstIndex = 0;
                        int srcIndex = 0;
                        int pixelCount = data.Length / 2;
                        // Converts to signed byte units. The doubled scale means -128..127 spans
                        // about 510 output steps, so negative values clamp to 0.
                        bias *= 127.0f;
                        scale *= 2.0f;
                        float val = 0;

                        // As in the unsigned case, a GL name other than the two listed writes
                        // nothing, and the method still returns true.
                        if (isGL) {
                            if (dxgiFormatName == "GL_COMPRESSED_SIGNED_RED_RGTC1" || dxgiFormatName == "GL_COMPRESSED_SIGNED_RG_RGTC2") {
                                for (int i = 0; i < pixelCount; ++i) {
                                    // For example, with scale 1 and bias 0, a byte of 64 gives
                                    // 128, 127 gives 254, and any negative value clamps to 0.
                                    val = ((float)((sbyte)data[srcIndex++]) + bias) * scale;
                                    val = val < 0.0f ? 0.0f : val;
                                    val = val > 255.0f ? 255.0f : val;
                                    byte rVal = (byte)val;


                                    val = ((float)((sbyte)data[srcIndex++]) + bias) * scale;
                                    val = val < 0.0f ? 0.0f : val;
                                    val = val > 255.0f ? 255.0f : val;
                                    byte gVal = (byte)val;

                                    byteData[dstIndex++] = 0;
                                    byteData[dstIndex++] = gVal;
                                    byteData[dstIndex++] = rVal;
                                    byteData[dstIndex++] = 255;
                                }
                            }
                        } else {
                            // Non-GL images get the same mapping without a name check.
                            for (int i = 0; i < pixelCount; ++i) {
                                val = ((float)((sbyte)data[srcIndex++]) + bias) * scale;
                                val = val < 0.0f ? 0.0f : val;
                                val = val > 255.0f ? 255.0f : val;
                                byte rVal = (byte)val;

                                val = ((float)((sbyte)data[srcIndex++]) + bias) * scale;
                                val = val < 0.0f ? 0.0f : val;
                                val = val > 255.0f ? 255.0f : val;
                                byte gVal = (byte)val;

                                byteData[dstIndex++] = 0;
                                byteData[dstIndex++] = gVal;
                                byteData[dstIndex++] = rVal;
                                byteData[dstIndex++] = 255;
                            }
                        }
                    }
                    break;
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_FLOAT: {
                        byte[] bytes = new byte[2];

                        int totalBytesSrc = data.Length;
                        long dstIndex = 0;
                        int srcIndex = 0;
                        // Two bytes per pixel, one half each.
                        int pixelCount = totalBytesSrc / 2;

                        for (int i = 0; i < pixelCount; ++i) {
                            //B,G
                            byteData[dstIndex++] = 0;
                            byteData[dstIndex++] = 0;

                            // Each call fills the 2-byte buffer completely.
                            srcIndex = Consume(bytes, 2, data, srcIndex);
                            Half half = Half.ToHalf(bytes, 0);
                            // The half is multiplied by 255 before the bias, so the bias is
                            // converted to byte units as well.
                            float val = (float)half * 255.0f;
                            // For example, a half of 0.5 with scale 1 and bias 0 gives 127.5,
                            // which is truncated to 127.
                            val += bias * 255.0f;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;

                            //R
                            byteData[dstIndex++] = (byte)val;

                            //A
                            byteData[dstIndex++] = 255;
                        }

                        break;
                    }
                // Like the other depth formats, this case makes two passes: it records the
                // normalised range, then converts with either the caller's scale and bias or the
                // derived ones.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_D16_UNORM: {
                        byte[] bytes = new byte[4];
                        
                        const int SIZE = 2;
                        
                        int scrIndex = 0;
                        long dstIndex = 0;
                        int pixelCount = data.Length / 2;
                        minVal = Single.MaxValue;
                        maxVal = Single.MinValue;

                        for (int i = 0; i < pixelCount; ++i) {
                            scrIndex = Consume(bytes, SIZE, data, scrIndex);
                            float depth = (float)System.BitConverter.ToUInt16(bytes, 0);
                            // For example, 32768 gives about 0.500008, which RecordMinMax may then
                            // take as the min or the max.
                            depth /= (float)UInt16.MaxValue;
                            RecordMinMax(depth);
                        }

                        if (autoRange) {
                            GetScaleAndBias(out scale, out bias);
                        }

                        scrIndex = 0;
                        // This is applied after autoRange, so a derived scale is also put into
                        // byte units.
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            scrIndex = Consume(bytes, SIZE, data, scrIndex);
                            float depth = (float)System.BitConverter.ToUInt16(bytes, 0);
                            depth /= (float)UInt16.MaxValue;
                            depth += bias;
                            depth *= scale;
                            depth = depth < 0 ? 0 : depth;
                            depth = depth > 255.0f ? 255.0f : depth;

                            byteData[dstIndex++] = 0;
                            byteData[dstIndex++] = 0;
                            // Depth goes to red only. Blue and green are zero and alpha is opaque.
                            byteData[dstIndex++] = (byte)depth;
                            byteData[dstIndex++] = 255;
                        }

                        break;
                    }
                // One 16-bit channel per pixel, normalised by 65535, with no range recorded.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R16_UNORM: {
                        byte[] bytes = new byte[4];

                        const int SIZE = 2;

                        int scrIndex = 0;
                        long dstIndex = 0;
                        int pixelCount = data.Length / 2;
                        // autoRange has no effect here. The caller's scale is only converted to
                        // byte units.
                        scale *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            //B,G
                            byteData[dstIndex++] = 0;
                            byteData[dstIndex++] = 0;

                            scrIndex = Consume(bytes, SIZE, data, scrIndex);
                            float val = (float)System.BitConverter.ToUInt16(bytes, 0);
                            val /= (float)UInt16.MaxValue;
                            val += bias;
                            val *= scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            
                            byteData[dstIndex++] = (byte)val; //R
                            byteData[dstIndex++] = 255; //A
                        }
                            
                        break;
                    }
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8_UNORM: {
                        int srcIndex = 0;
                        // One byte per pixel, so the pixel count equals the data length. The index
                        // that walks the output advances by 4 for each pixel.
                        int pixelCount = data.Length;

                        // The bias is moved into byte units. The scale is not multiplied, because
                        // the bytes are already 0..255.
                        bias *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            byteData[srcIndex++] = 0;
                            byteData[srcIndex++] = 0;

                            // For example, with scale 1 and bias 0, a byte of 51 stays 51 and
                            // lands in red.
                            float val = ((float)data[i] + bias) * scale;
                            val = val < 0.0f ? 0.0f : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[srcIndex++] = (byte)val;
                            byteData[srcIndex++] = 255;
                        }
                    }
                    
                    break;
                        
                // This is handled exactly like R8_UNORM, with the byte in red.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_R8_UINT: {
                        int srcIndex = 0;
                        int pixelCount = data.Length;
                        bias *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            float val = ((float)data[i] + bias) * scale;
                            val = val < 0.0f ? 0.0f : val;
                            val = val > 255.0f ? 255.0f : val;

                            byteData[srcIndex++] = 0;
                            byteData[srcIndex++] = 0;
                            byteData[srcIndex++] = (byte)val;
                            byteData[srcIndex++] = 255;
                        }                            
                    }                        
                    
                    break;
                        
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_A8_UNORM: {
                        int srcIndex = 0;
                        int pixelCount = data.Length;
                        bias *= 255.0f;

                        for (int i = 0; i < pixelCount; ++i) {
                            byteData[srcIndex++] = 0;
                            byteData[srcIndex++] = 0;
                            // Alpha-only data is drawn as black with the data in alpha.
                            byteData[srcIndex++] = 0;

                            // For example, with scale 1 and bias 0, a byte of 0 gives a fully
                            // transparent pixel and 255 gives a fully opaque black one.
                            float val = ((float)data[i] + bias) * scale;
                            val = val < 0.0f ? 0.0f : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[srcIndex++] = (byte)val;
                        }
                    }
                    
                    break;

                // All four variants share one loop. The sRGB ones get no gamma conversion.
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM: // Explicit fall-through
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8X8_UNORM:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8A8_UNORM_SRGB:
                case DDSPixelFormat.DXGI_FORMAT.DXGI_FORMAT_B8G8R8X8_UNORM_SRGB: {
                        int pixelCount = data.Length / 4;
                        long byteDataIndex = 0;
                        // For example, with scale 1 and bias 0, every byte is copied unchanged.
                        bias *= 255.0f;
                        int index = 0;

                        // The source is already in B, G, R, A or B, G, R, X order, so the bytes
                        // are copied straight across with only scale and bias applied. An X byte
                        // becomes alpha.
                        for (int i = 0; i < pixelCount; ++i) {
                            float val = (((float)data[index++]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;
                            
                            val = (((float)data[index++]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = (((float)data[index++]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;

                            val = (((float)data[index++]) + bias) * scale;
                            val = val < 0 ? 0 : val;
                            val = val > 255.0f ? 255.0f : val;
                            byteData[byteDataIndex++] = (byte)val;
                        }
                    }

                    break;
                // This also catches formats that GetValue can show but that have no case in this
                // switch, such as R32G32B32_FLOAT, R16G16B16A16_UNORM and R8_SNORM.
                default: {
                        // Only this path reports through the status bar. It leaves strError empty
                        // even though it returns false.
                        MainForm.Instance.StatusBarText = "Unsupported DXGI format: " + dxgiFormat;
                        return false;
                    }
                
            }
            // Cases that end with break arrive here and report success, whatever they wrote.
            return true;
        }
    }
}
