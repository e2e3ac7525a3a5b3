/*
 * Holds an ICC profile as a header, a table of contents and a list of parsed tags, and converts
 * between that model and the binary layout. Reading parses the header and ToC with StructReader,
 * then slices each tag's bytes by its ToC offset and size and hands them to
 * IccTag.CreateTagFromBin. Writing rebuilds the ToC from the tag list, lays the tags out after the
 * header and ToC on 4-byte boundaries, and emits everything in a second pass once sizes and
 * offsets are known. Init fills the header from the version, class and colour-space settings, so
 * set those before calling it.
 */
using WelviMex.Basic.Properties;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;

namespace WelviMex.Basic.Icc
{
    [Serializable]
    public class IccProfile : EdlObject
    {
        #region Fields.
        IccFormat.icHeader header = new IccFormat.icHeader();
        /// <summary>
        /// Only Init reads this, to choose the header version number.
        /// </summary>
        bool isV4 = false;
        /// <summary>
        /// Like isV4, these defaults reach the header only through Init.
        /// </summary>
        IccFormat.icColorSpaceSignature devColorSpace = IccFormat.icColorSpaceSignature.icSigRgbData;
        IccFormat.icColorSpaceSignature pcs = IccFormat.icColorSpaceSignature.icSigLabData;
        IccFormat.icProfileClassSignature deviceClass = IccFormat.icProfileClassSignature.icSigOutputClass;
        /// <summary>
        /// Tags in output order; AddTag keeps at most one per signature, but ReadProfile adds
        /// whatever the ToC lists, duplicates included.
        /// </summary>
        List<IccTag> tags = new List<IccTag>();
        /// <summary>
        /// Rebuilt from the tag list by GenProfileBytes; after ReadProfile it still describes the
        /// file that was read.
        /// </summary>
        IccFormat.icTagList toc = new IccFormat.icTagList();
        #endregion

        /// <summary>
        /// Opens the file read-only and delegates to the stream overload; the using block closes
        /// the file even if parsing throws.
        /// </summary>
        public void ReadProfile(string filename)
        {
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    ReadProfile(fs);
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Replaces the tag list with tags parsed from the stream. ToC offsets are used as absolute
        /// stream positions, so the stream must be seekable and the profile must begin at position
        /// zero.
        /// </summary>
        public void ReadProfile(System.IO.Stream stream)
        {
            StructReader r = new StructReader(stream);

            //header.
            object obj = header;
            r.ReadObject(ref obj);

            //table of contents.
            obj = toc;
            r.ReadObject(ref obj);

            int nTags = toc.tags.Length;
            // Drops tags from an earlier read or from AddTag before the new ones are added.
            tags.Clear();

            for (int i = 0; i < nTags; i++)
            {
                // Widened to long before adding so the sum cannot overflow; e.g. offset 4000 and
                // size 200 give 4200, which a 4100-byte stream rejects.
                long tagEnd = (long)toc.tags[i].offset + (long)toc.tags[i].size;
                if (tagEnd > r.BaseStream.Length)
                {
                    throw new System.IO.InvalidDataException("Tag data extends beyond the end of the profile.");
                }

                r.BaseStream.Position = toc.tags[i].offset;

                // The slice spans exactly the ToC size, not the padded size, so padding between
                // tags never reaches the tag parser.
                byte[] bin = new byte[toc.tags[i].size];
                r.Read(bin, 0, bin.Length);

                //Tag-specific.
                tags.Add(IccTag.CreateTagFromBin(toc.tags[i].sig, bin));
            }
        }

        /// <summary>
        /// Writes the complete profile built by GenProfileBytes, overwriting any existing file.
        /// </summary>
        public void WriteProfile(string filename)
        {
            System.IO.File.WriteAllBytes(filename, GenProfileBytes());
        }

        /// <summary>
        /// Serialises in two passes: the first writes the header and an empty ToC only to learn
        /// where tag data begins, then computes each tag's offset and size; the second writes
        /// header, filled ToC and padded tag data into a fresh stream. Only header.size is updated
        /// here; other header fields come from Init or ReadProfile.
        /// </summary>
        public byte[] GenProfileBytes()
        {
            // The entry count is fixed before the first pass so the measured ToC length matches
            // the one written in the second pass.
            toc.count = (uint)tags.Count;
            toc.tags = new IccFormat.icTag[toc.count];
            for (int i = 0; i < toc.count; i++)
            {
                toc.tags[i] = new IccFormat.icTag();
            }

            // This stream only measures the header and ToC length; its bytes are discarded.
            StructWriter w = new StructWriter(new System.IO.MemoryStream());

            //update our ToC from header only on second phase.
            object obj = header;
            w.WriteObject(ref obj);

            //table of contents.
            obj = toc;
            w.WriteObject(ref obj);

            // The first tag's data starts right after the header and ToC.
            uint off_data = (uint)w.BaseStream.Position;

            for (int i = 0; i < tags.Count; i++)
            {
                // Each tag regenerates BinData from its current fields before its size is taken.
                tags[i].CreateBinData();

                //4-byte boundary, slightly bloated BUT safer for icclib nonsense which assumes 4-byte.
                uint size = (uint)tags[i].BinData.Length;

                toc.tags[i].sig = tags[i].SigTagName;
                toc.tags[i].size = size;

                // Rounds up to a multiple of 4: a 13-byte tag keeps size 13 in the ToC but
                // occupies 16 bytes, so the next offset is 16 further on.
                size = ((size + 3) / 4) * 4;
                toc.tags[i].offset = off_data;

                off_data += size;
            }
            // The total, including the last tag's padding, becomes the profile size in the header.
            header.size = off_data;

            byte[] data;
            try
            {
                using (System.IO.MemoryStream tmp_stream = new System.IO.MemoryStream())
                {
                    StructWriter tmp_writer = new StructWriter(tmp_stream);

                    //header and TOC again.
                    obj = header;
                    tmp_writer.WriteObject(ref obj);

                    obj = toc;
                    tmp_writer.WriteObject(ref obj);

                    for (int i = 0; i < tags.Count; i++)
                    {
                        tmp_writer.Write(tags[i].BinData);
                        // Padding aligns to the absolute stream position, so the written layout
                        // matches the computed offsets only while header plus ToC span a multiple
                        // of 4 bytes.
                        WritePaddingBytes(tmp_writer);
                    }

                    data = tmp_stream.ToArray();
                }
            }
            finally
            {
            }
            return data;
        }

        /// <summary>
        /// Removes the first tag with the same signature, then appends, so a replaced tag moves to
        /// the end of the list and of the written profile.
        /// </summary>
        public void AddTag(IccTag tag)
        {
            //overwrite existing.
            for (int i = 0; i < tags.Count; i++)
            {
                if (tags[i].SigTagName == tag.SigTagName)
                {
                    tags.RemoveAt(i);
                    break;
                }
            }
            tags.Add(tag);
        }

        /// <summary>
        /// Linear search returning the first tag with the signature, or null if none.
        /// </summary>
        public IccTag GetTag(IccFormat.icTagSignature tagName)
        {
            IccTag resultTag = null;
            foreach (var tag in tags)
            {
                if (tag.SigTagName == tagName)
                {
                    resultTag = tag;
                    break;
                }
            }
            return resultTag;
        }

        /// <summary>
        /// Sets the headers based on today's date.
        /// </summary>
        public void Init()
        {
            Init(DateTime.Today);
        }

        /// <summary>
        /// Sets the headers based on a given date.
        /// </summary>
        /// <param name="date"></param>
        public void Init(DateTime date)
        {
            // Fields not set below, such as size, keep their previous values, including any read
            // from a file.
            header.cmmId = 0;
            // Reads isV4, so set IsV4 before Init for the version to follow it.
            header.version = isV4 ? IccFormat.icVersionNumberV4 : IccFormat.icVersionNumber;
            header.deviceClass = deviceClass;
            header.colorSpace = devColorSpace;
            header.pcs = pcs;

            // With the parameterless Init the time fields are all zero, since DateTime.Today is
            // midnight.
            header.date = new IccFormat.icDateTimeNumber();
            header.date.year = (UInt16)date.Year;
            header.date.month = (UInt16)date.Month;
            header.date.day = (UInt16)date.Day;
            header.date.hours = (UInt16)date.Hour;
            header.date.minutes = (UInt16)date.Minute;
            header.date.seconds = (UInt16)date.Second;

            header.magic = IccFormat.icMagicNumber;
            header.platform = IccFormat.icPlatformSignature.icSigMicrosoft;
            header.flags = 0;

            header.manufacturer = IccFormat.icMagicWelviMex;
            header.model = 0;
            header.attributes = 0;

            header.renderingIntent = 0;               //def. perceptual.

            header.illuminant = new IccFormat.icXYZNumber();
            // In s15Fixed16: 0.9642 × 65536 = 63189.81, rounded to 63190; Y becomes 65536 and Z
            // 54061.
            header.illuminant.X = DtoS15f16(0.9642);  //D50.
            header.illuminant.Y = DtoS15f16(1.0000);
            header.illuminant.Z = DtoS15f16(0.8249);

            header.creator = IccFormat.icMagicWelviMex;
        }

        public IccFormat.icHeader Header
        {
            get { return header; }
        }

        public bool IsV4
        {
            get { return isV4; }
            set { isV4 = value; }
        }

        public IccFormat.icColorSpaceSignature DevColorSpace
        {
            get { return devColorSpace; }
            set { devColorSpace = value; }
        }

        public IccFormat.icColorSpaceSignature Pcs
        {
            get { return pcs; }
            set { pcs = value; }
        }

        public IccFormat.icProfileClassSignature DeviceClass
        {
            get { return deviceClass; }
            set { deviceClass = value; }
        }

        /// <summary>
        /// The setter replaces the list wholesale, bypassing AddTag's one-per-signature rule.
        /// </summary>
        public List<IccTag> Tags
        {
            get { return tags; }
            set { tags = value; }
        }

        /// <summary>
        /// Converts arbitrary double <b>d</b> into a 15bit, 16 bit fixed point fraction.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static Int32 DtoS15f16(Double d)
        {
            // Adding 0.5 before the truncating cast rounds non-negative values to nearest: 1.5
            // gives 98304.
            return (Int32)((d * 65536.0) + 0.5); //round.
        }

        /// <summary>
        /// Converts arbitrary double <b>d</b> into a 16 bit, 16 bit fixed point fraction.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        static uint DtoU16f16(Double d)
        {
            return (uint)((d * 65536.0) + 0.5); //round.
        }

        /// <summary>
        /// Converts a [1, S15fixed16] into a standard double.
        /// </summary>
        /// <param name="s15Fixed16"></param>
        /// <returns></returns>
        public static Double S15f16toD(Int32 s15Fixed16)
        {
            // Divides by 2^16: 98304 gives 1.5 and -32768 gives -0.5.
            return (double)s15Fixed16 / ((double)(1 << 16));
        }

        /// <summary>
        /// Converts a u16Fixed16 number to a standard double.
        /// </summary>
        /// <param name="u16Fixed16"></param>
        /// <returns></returns>
        public static Double U16f16toD(Int32 u16Fixed16)
        {
            return (double)u16Fixed16 / ((double)(1 << 16));
        }

        public static void WritePaddingBytes(StructWriter writer)
        {
            // Pads with zeros to the next multiple of 4: at position 13, (4 - 1) % 4 = 3 bytes; at
            // 16 the outer % 4 turns 4 into 0.
            int nPad = (int)(4 - writer.BaseStream.Position % 4) % 4;
            for (int i = 0; i < nPad; i++)
            {
                writer.Write((byte)0x00);
            }
        }
    }
}
