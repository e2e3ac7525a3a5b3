/*
 * Holds a 2-D grid of points as a lookup table that maps original unit-square coordinates to
 * morphed ones through CalcInterpol. Changing precision samples the current table at a new count
 * of nodes per dimension, so the existing shape carries over. The reverse mapping returns its
 * input unchanged.
 */
using System;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.Basic
{
	[Serializable]
	public class Morphing : EdlObject
	{
		MultiDim lut;

		/// <summary>
		/// Starts unmorphed: a 2 x 2 grid holding the corners of the unit square.
		/// </summary>
		public Morphing()
		{
			lut = new MultiDim(2, 2);
			for (int i = 0; i < lut.CalcLutLength(); i++)
				lut[i] = lut.CalcMDimIndex(i).CreateVectFromArray();
		}


		public Vector OrigToMorphed(Vector orig)
		{
			return lut.CalcInterpol(orig);
		}

		public Vector MorphedToOrig(Vector morphed)
		{
			return morphed;
		}

		private void GenLutForNewPrecision(int newPrecision)
		{
			MultiDim newLut = new MultiDim(2, newPrecision);
			for (int i = 0; i < newLut.CalcLutLength(); i++)
			{
				int[] MDimIndices = newLut.CalcMDimIndex(i);
				var p = HeMe.CreateVectFromArray(MDimIndices);
				// Grid indices are scaled to 0..1; for example, with newPrecision 3 the indices
				// 0..2 become 0, 0.5 and 1.
				p *= 1.0 / (newPrecision - 1);
				newLut[i] = lut.CalcInterpol(p);
			}
			lut = newLut;
		}

		public void IncPrecision()
		{
			if (Precision < 20)
			{
				// This doubles the intervals: 2 goes to 3, 5, 9, 17 and then 33, the last step
				// allowed because 17 is still below 20.
				int newPrecision = (Precision - 1) * 2 + 1;
				GenLutForNewPrecision(newPrecision);
			}
		}

		public void DecPrecision()
		{
			if (Precision > 2)
			{
				// Integer division halves the intervals: 33 goes to 17, 9 to 5, and 4 or 3 to 2.
				int newPrecision = (Precision - 1) / 2 + 1;
				GenLutForNewPrecision(newPrecision);
			}
		}

		public Vector GetGridElement(int[] indexXY)
		{
			return lut[indexXY];
		}

		public int Precision
		{
			get { return lut.CountPerDim; }
		}

		public Vector[] AllGridElements { get { return lut.Lut; } }
	}
}
