/*
 * Models an ICC lut16Type tag: a 3×3 matrix, per-channel input curves, a multidimensional colour
 * lookup table and per-channel output curves, all stored as 16-bit values. ParseBinData reads the
 * fixed lut16 header from the base class's reader, checks that the declared table dimensions fit
 * the remaining tag bytes, then reads input tables, CLUT and output tables in that order.
 * CreateBinData writes the same sections back in the same order, deriving channel and entry counts
 * from the table arrays, so those must be set and non-empty before serialising.
 */
using System;
using WelviMex.Basic.Properties;

namespace WelviMex.Basic.Icc
{
    [Serializable]
    public class IccTagLut16 : IccTag
    {
        #region Fields.

        /// <summary>
        /// One array per channel, all of equal length as the setters enforce; CreateBinData takes
        /// the entry count from the first.
        /// </summary>
        ushort[][] inputTables;
        ushort[][] outputTables;
        /// <summary>
        /// Grid points per input dimension; the CLUT holds outputs × clutPoints^inputs values.
        /// </summary>
        byte clutPoints;
        /// <summary>
        /// Flattened CLUT; its length is checked against clutPoints and the channel counts only
        /// when parsed, not when set.
        /// </summary>
        ushort[] clut;
        // The e-matrix defaults to the identity until ParseBinData reads it; initialised before
        // the base constructor, which parses the tag.
        MathNet.Numerics.LinearAlgebra.Matrix eMatrix = new MathNet.Numerics.LinearAlgebra.Matrix(3, 1.0);
        #endregion

        public IccTagLut16(IccFormat.icTagSignature sig, byte[] bin)
            : base(sig, bin)
        {
        }

        public IccTagLut16(IccFormat.icTagSignature sig)
            : base(sig)
        {
        }

        override public void ParseBinData()
        {
            StructReader r = ParseTagBase();
            IccFormat.icLut16 ol16 = new IccFormat.icLut16();
            object obj = ol16;
            r.ReadObject(ref obj);

            clutPoints = ol16.clutPoints;
            byte nInput = ol16.inputChan;
            byte nOutput = ol16.outputChan;
            int inputEnt = ol16.inputEnt;
            int outputEnt = ol16.outputEnt;

            //e-matrix.
            eMatrix[0, 0] = IccProfile.S15f16toD(ol16.e00);
            eMatrix[0, 1] = IccProfile.S15f16toD(ol16.e01);
            eMatrix[0, 2] = IccProfile.S15f16toD(ol16.e02);
            eMatrix[1, 0] = IccProfile.S15f16toD(ol16.e10);
            eMatrix[1, 1] = IccProfile.S15f16toD(ol16.e11);
            eMatrix[1, 2] = IccProfile.S15f16toD(ol16.e12);
            eMatrix[2, 0] = IccProfile.S15f16toD(ol16.e20);
            eMatrix[2, 1] = IccProfile.S15f16toD(ol16.e21);
            eMatrix[2, 2] = IccProfile.S15f16toD(ol16.e22);

            //table sizes must fit in the remaining tag data.
            long available = r.BaseStream.Length - r.BaseStream.Position;
            // Builds nOutput × clutPoints^nInput one input at a time, checking each step so large
            // dimensions stop before long can overflow: 3 outputs, 9 points and 3 inputs go 27,
            // 243, 2187.
            long clutSize = nOutput;
            for (int i = 0; i < nInput; i++)
            {
                clutSize *= clutPoints;
                if (clutSize > available)
                {
                    throw new System.IO.InvalidDataException("Lookup table dimensions exceed the tag data.");
                }
            }
            // Counts are in entries and × 2 gives bytes, as every value is a ushort; 3 inputs of
            // 256 entries, 2187 CLUT values and 3 outputs of 256 entries need (768 + 2187 + 768) ×
            // 2 = 7446 bytes.
            long needed = ((long)nInput * inputEnt + clutSize + (long)nOutput * outputEnt) * 2;
            if (needed > available)
            {
                throw new System.IO.InvalidDataException("Lookup table dimensions exceed the tag data.");
            }

            //input tables.
            inputTables = new ushort[nInput][];
            for (int i = 0; i < nInput; i++)
            {
                inputTables[i] = new ushort[inputEnt];
                obj = inputTables[i];
                r.ReadObject(ref obj);
            }

            //clut.
            clut = new ushort[(int)clutSize];
            obj = clut;
            r.ReadObject(ref obj);


            //output tables.
            outputTables = new ushort[nOutput][];
            for (int i = 0; i < nOutput; i++)
            {
                outputTables[i] = new ushort[outputEnt];
                obj = outputTables[i];
                r.ReadObject(ref obj);
            }
        }


        /// <summary>
        /// Writes the lut16 header, input tables, CLUT and output tables in the order ParseBinData
        /// reads them, then passes the writer to CloseCreateBinData.
        /// </summary>
        override public void CreateBinData()
        {
            StructWriter w = GenerateTagBase(IccFormat.icTagTypeSignature.icSigLut16Type);

            //once, dump out header.
            object obj = new IccFormat.icLut16
            {
                inputChan = (byte)inputTables.Length,
                inputEnt = (ushort)inputTables[0].Length,
                outputChan = (byte)outputTables.Length,
                outputEnt = (ushort)outputTables[0].Length,
                clutPoints = clutPoints,
                e00 = IccProfile.DtoS15f16(eMatrix[0, 0]),
                e01 = IccProfile.DtoS15f16(eMatrix[0, 1]),
                e02 = IccProfile.DtoS15f16(eMatrix[0, 2]),
                e10 = IccProfile.DtoS15f16(eMatrix[1, 0]),
                e11 = IccProfile.DtoS15f16(eMatrix[1, 1]),
                e12 = IccProfile.DtoS15f16(eMatrix[1, 2]),
                e20 = IccProfile.DtoS15f16(eMatrix[2, 0]),
                e21 = IccProfile.DtoS15f16(eMatrix[2, 1]),
                e22 = IccProfile.DtoS15f16(eMatrix[2, 2])
            };
            // Entry counts come from the first table on each side, so empty InputTables or
            // OutputTables throw; the casts limit channels to 255 and entries to 65535.
            w.WriteObject(ref obj);

            //input tables.
            for (int i = 0; i < inputTables.Length; i++)
            {
                obj = inputTables[i];
                w.WriteObject(ref obj);
            }

            //clut.
            obj = clut;
            // The CLUT is written as stored, not recomputed from clutPoints, so callers must keep
            // its length consistent with the channel counts.
            w.WriteObject(ref obj);

            //output tables.
            for (int i = 0; i < outputTables.Length; i++)
            {
                obj = outputTables[i];
                w.WriteObject(ref obj);
            }

            CloseCreateBinData(w);
        }


        public UInt16[][] InputTables      
        {             
            get { return inputTables; }
            // Rejects tables of unequal length, since the format records one entry count for all
            // channels.
            set { CheckArrayUniformity(value); inputTables = value; }
        }

        public UInt16[][] OutputTables
        {
            get { return outputTables; }
            set { CheckArrayUniformity(value); outputTables = value; }         
        }

        public Byte ClutPoints 
        {
            get { return clutPoints; }
            // Changing the grid size does not resize Clut.
            set { clutPoints = value; }
        }

        public UInt16[] Clut
        {
            get { return clut; }
            set { clut = value; }
        }

        /// <summary>
        /// Checks if all tables are the same size.
        /// </summary>
        /// <param name="tables"></param>
        private void CheckArrayUniformity(UInt16[][] tables)
        {
            // Compares each table with the first; an empty or single-table array passes unchecked.
            for (int i = 1; i < tables.Length; i++)
            {
                if (tables[i].Length != tables[0].Length)
                {
                    throw new Exception(Resources.Error_Non_uniform_1DLUT);
                }
            }
        }

        /// <summary>
        /// Generates an equivalent gamma conversion between input and output.
        /// </summary>
        /// <param name="nChannels"></param>
        /// <returns></returns>
        public static UInt16[][] GenDefaultTable(int nChannels)
        {
            // Each channel gets the two-entry curve 0 to 65535, an identity ramp under linear
            // interpolation between entries.
            var iTable = new UInt16[nChannels][];
            for (int k = 0; k < nChannels; k++)
            {
                iTable[k] = new UInt16[2] { 0, 65535 };
            }
            return iTable;
        }
    }
}
