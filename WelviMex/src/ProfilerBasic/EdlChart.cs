/*
 * Builds, draws and measures a color calibration chart made of square patches on a grid. Patches
 * are collected through the Add and Create methods. FinalizeLayout then sizes the grid, adds white
 * reference patches and, in the legacy layout, black border markers, and gives every unplaced
 * patch a free cell. CreateBitmap draws that layout under a title. MeasureChart reads a captured
 * image through a Morphing mapping: it builds a position-dependent gain map from the white patches
 * and corrects each normal patch with it. The patches list and the grid sizes are shared by all of
 * these, and AddPatch marks the layout as stale again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelviMex.Basic;
using WelviMex.ProfilerBasic;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Statistics;
using System.Linq;

namespace WelviMex.ProfilerBasic
{
    [Serializable]
    public class EdlChart : EdlObject, IChartLayoutInfo
    {
        /// <summary>
        /// Chooses between the legacy rectangular layout and the round eCD layout; nothing in this
        /// class assigns it.
        /// </summary>
        enmChartLayout layout;
        /// <summary>
        /// Side length of the square grid of white reference patches, so nWhiteGrid * nWhiteGrid
        /// whites are requested; FinalizeLayout may lower it or set it to 6.
        /// </summary>
        private int nWhiteGrid;
        private bool layoutDefined;
        /// <summary>
        /// Index of the first row and column that take patches; in the legacy layout row 0 and
        /// column 0 carry the black markers.
        /// </summary>
        int baseRow;
        int baseCol;
        /// <summary>
        /// Grid size including the base row and column; set by FinalizeLayout or
        /// CreateSpecialLayout.
        /// </summary>
        int rows;
        int columns;
        /// <summary>
        /// Holds every kind of patch: Normal measurement patches, White references and FillWhite
        /// filler or marker patches.
        /// </summary>
        private List<ChartPatch> patches;
        int nPerDim;

        public EdlChart()
        {
            nWhiteGrid = 5;
            baseRow = 1;
            baseCol = 1;
            patches = new List<ChartPatch>();
        }


        public bool IsLayoutDefined { get { return layoutDefined; } }

        /// <summary>
        /// Runs FinalizeLayout first so that rows and columns are valid. The chart is 1350 pixels
        /// wide at 150 dpi, split evenly over the columns; with 16 columns each patch is 84 px
        /// square (integer division), so the image is 1344 px wide. The title band is 75 rows high,
        /// with a 37-row line skip and font size 24; the eCD layout has no title band.
        /// </summary>
        public LBBitmap CreateBitmap(string fileNameInTitle)
        {
            FinalizeLayout();

            int res = 150;
            int nTitlePixels = 9 * res;
            int nPixelRowsTitle = (int)(0.5 * res);
            if (layout == enmChartLayout.eCD)
                nPixelRowsTitle = 0;  // no Title for cd-Layout
            int nLineSkip = nPixelRowsTitle / 2;
            int FontSize = (int)(nLineSkip * 0.66f);

            int fileNameLength = 100;  // in characters

            int nPixPerPatchX = nTitlePixels / columns;
            int nPixPerPatchY = nPixPerPatchX;

            LBBitmap bmp = new LBBitmap(columns * nPixPerPatchX, rows * nPixPerPatchY + nPixelRowsTitle);
            bmp.SetResolution(res, res);
            // White background, so any cell without a patch prints as white.
            bmp.FillRectangle(HeMe.NewVect3(1, 1, 1), 0, 0, bmp.Width, bmp.Height);

            foreach (ChartPatch item in patches)
            {
                DrawOnePatch(item, nPixPerPatchX, nPixPerPatchY, nPixelRowsTitle, bmp);
            }

            string strDateTime = string.Format(
               Basic.Properties.Resources.CalibrationPrint,
               DateTime.Now.ToShortDateString(),
               DateTime.Now.ToShortTimeString());
            // Date/time line at the top, then the shortened file name one line skip lower.
            if (layout != enmChartLayout.eCD)
            {
                bmp.DrawString(strDateTime, 0, 0, FontSize);
                bmp.DrawString(HeMe.ShortenPath(fileNameInTitle, fileNameLength),
                               0, nLineSkip, FontSize);
            }
            return bmp;
        }

        /// <summary>
        /// Converts each pixel's RGB, scaled to 0..1, to CMYK through ColorSeparator and writes a
        /// 300 dpi Cmyk32 TIFF. FileMode.Create replaces an existing file.
        /// </summary>
        public static void WriteCMYKBitmap(System.Drawing.Bitmap bmp, string fileName)
        {
            int w = bmp.Width;
            int h = bmp.Height;
            const int BytesPerPixel = 4;
            // Bytes per pixel, used as the step between pixels; one image row is w * stride bytes.
            int stride = BytesPerPixel; // 4

            byte[] data = new byte[bmp.Width * bmp.Height * BytesPerPixel];
            Vector rgb = new Vector(3);

            for (int x = 0; x < w; x++)
            {
                for (int y = 0; y < h; y++)
                {
                    Color pix = bmp.GetPixel(x, y);
                    rgb[0] = pix.R / 255.0;
                    rgb[1] = pix.G / 255.0;
                    rgb[2] = pix.B / 255.0;
                    Vector vectCmyk = ColorSeparator.CalcCMYK(rgb);

                    for (int c = 0; c < BytesPerPixel; c++)
                    {
                        // Row-major layout: pixel (x, y) starts at byte (y * w + x) * 4. Adding
                        // 0.5 rounds to the nearest byte value.
                        data[(y * w + x) * stride + c] = (byte)(vectCmyk[c] * 255 + 0.5);
                    }
                }
            }
            System.Windows.Media.Imaging.BitmapSource bitsrc =
                System.Windows.Media.Imaging.BitmapSource.Create(
                w, h,
                300, 300, // horizontal and vertical DPI.
                System.Windows.Media.PixelFormats.Cmyk32,
                null, // palette
                data,
                w * stride
                );

            System.Windows.Media.Imaging.TiffBitmapEncoder tiffEncoder = new System.Windows.Media.Imaging.TiffBitmapEncoder();
            tiffEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitsrc));
            var stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Write);
            tiffEncoder.Save(stream);

            stream.Close();
            stream.Dispose();
        }


        /// <summary>
        /// Does nothing once the layout is defined. The grid is sized from the patch count plus
        /// room for the white grid. Whites and markers go in first, then unplaced patches fill the
        /// free cells.
        /// </summary>
        public void FinalizeLayout()
        {
            if (!layoutDefined)
            {
                double relWidthHeight = 1;
                int countAdd = patches.Count;

                // Caps the white grid for small charts: 27 patches give max(floor(5.196 / 2), 2) =
                // 2, so a 2x2 white grid; 125 patches give 5.
                int nMargin = Math.Max((int)(Math.Sqrt(countAdd) / 2), 2);
                nWhiteGrid = Math.Min(nWhiteGrid, nMargin);

                // special treatment C/D
                switch (layout)
                {
                    case enmChartLayout.eLegacy:
                        baseRow = 1;
                        baseCol = 1;
                        // A width/height ratio of 2/3 makes the grid wider than tall.
                        relWidthHeight = 2.0 / 3.0;
                        break;
                    case enmChartLayout.eCD:
                        baseRow = 0;
                        baseCol = 0;
                        relWidthHeight = 1.0;
                        nWhiteGrid = 6;
                        // Extra room because the ring mask below blocks cells in the corners and
                        // the center.
                        countAdd = (int)(countAdd * 1.7);
                        break;
                }
                countAdd += nWhiteGrid * nWhiteGrid;   // just to ensure there is enough space

                // Example for the legacy layout with 125 patches: countAdd = 150, sqrt(149) /
                // sqrt(2/3) = 14.95, so 15 columns; rows = (150 + 14) / 15 = 10. With the base row
                // and column added this gives 16 x 11.
                columns = (int)(Math.Sqrt(countAdd - 1) / Math.Sqrt(relWidthHeight)) + 1;
                switch (layout)
                {
                    case enmChartLayout.eLegacy:
                        rows = (countAdd + columns - 1) / columns;
                        break;
                    case enmChartLayout.eCD:
                        rows = columns;
                        break;
                }

                columns += baseCol;
                rows += baseRow;
                bool[,] busyGrid = new bool[columns, rows];

                // special treatment C/D
                if (layout == enmChartLayout.eCD)
                {
                    for (int iCol = 0; iCol < columns; iCol++)
                    {
                        for (int iRow = 0; iRow < rows; iRow++)
                        {
                            // Distance of the cell center from the grid center, scaled so 1 is
                            // half the grid width; cells outside 0.93 or inside 0.33 are blocked,
                            // which leaves a ring.
                            double rad = Math.Sqrt(Math.Pow(iCol + 0.5 - columns / 2.0, 2) + Math.Pow(iRow + 0.5 - rows / 2.0, 2)) / (columns / 2.0);
                            if (rad > 0.93 || rad < 0.33)
                            {
                                busyGrid[iCol, iRow] = true;
                            }
                        }
                    }

                }

                // Spreads the whites evenly from the base column to the last column. With 16
                // columns, base 1 and nWhiteGrid 5, they land in columns 1, 4, 8, 11 and 15.
                // Whites that fall on blocked cells are dropped.
                for (int iCol = 0; iCol < nWhiteGrid; iCol++)
                {
                    for (int iRow = 0; iRow < nWhiteGrid; iRow++)
                    {
                        ChartPatch patch = new ChartPatch();
                        patch.Column = (int)((iCol * (columns - baseCol - 1) + 0.5) / (nWhiteGrid - 1)) + baseCol;
                        patch.Row = (int)((iRow * (rows - baseRow - 1) + 0.5) / (nWhiteGrid - 1)) + baseRow;
                        patch.PatchType = ChartPatchType.White;
                        patch.PrintRGB = new Vector(3, 1);
                        if (!busyGrid[patch.Column, patch.Row])
                        {
                            patches.Add(patch);
                            busyGrid[patch.Column, patch.Row] = true;
                        }
                    }
                }

                // special treatment C/D
                switch (layout)
                {
                    // Black markers on every second cell of column 0 and row 0.
                    case enmChartLayout.eLegacy:
                        for (int iRow = 0; iRow < rows; iRow += 2)
                        {
                            AddBlackPatch(0, iRow, busyGrid);
                        }

                        for (int iCol = 0; iCol < columns; iCol += 2)
                        {
                            AddBlackPatch(iCol, 0, busyGrid);
                        }
                        break;
                    case enmChartLayout.eCD:
                        break;
                }

                // Stops before placement if the free cells cannot hold every Normal patch.
                int nGridPositions = busyGrid.Cast<bool>().Where(isBusy => !isBusy).Count();
                int nToPlace = AllPatchesMeasurement().Count();
                if (nGridPositions < nToPlace)
                {
                    throw new Exception(Basic.Properties.Resources.Error_ChartParameterConflict);
                }

                // special treatment C/D
                if (layout != enmChartLayout.eCD)
                {
                    // Tops the legacy layout up with white filler until the patch area is full; in
                    // the 16 x 11 example 150 already equals 15 * 10, so none are added.
                    for (; countAdd < (columns - baseCol) * (rows - baseRow); countAdd++)
                    {
                        ChartPatch patch = new ChartPatch(int.MaxValue);
                        patch.PatchType = ChartPatchType.FillWhite;
                        patch.PrintRGB = new Vector(3, 1);
                        patches.Add(patch);
                    }
                }

                // Uses ChartPatch's own ordering, so the order of the unplaced patches after
                // sorting decides which cell each one gets.
                patches.Sort();

                // distribute eqi patches over grid 
                int t = 0;
                // Fills free cells row by row. Patches whose Row or Column is still int.MaxValue
                // count as unplaced. The cursor t resumes where it stopped, and is advanced by
                // hand because break skips the loop's own increment.
                for (int row = baseRow; row < rows; row++)
                {
                    for (int col = baseCol; col < columns; col++)
                    {
                        if (!busyGrid[col, row])
                        {
                            for (; t < patches.Count; t++)
                            {
                                if (patches[t].Column == int.MaxValue || patches[t].Row == int.MaxValue)
                                {
                                    patches[t].Row = row;
                                    patches[t].Column = col;
                                    busyGrid[col, row] = true;
                                    t++;
                                    break;
                                }
                            }
                        }
                    }
                }
                layoutDefined = true;
            }
        }

        /// <summary>
        /// Adds a black patch at a fixed cell only if that cell is free. Its FillWhite type keeps
        /// it out of both the White and the Normal queries, and because its Column is set, the
        /// placement loop skips it.
        /// </summary>
        void AddBlackPatch(int iCol, int iRow, bool[,] busyGrid)
        {
            ChartPatch patch = new ChartPatch(int.MaxValue);
            patch.PatchType = ChartPatchType.FillWhite;
            patch.Column = iCol;
            patch.Row = iRow;
            patch.PrintRGB = new Vector(3, 0);
            if (!busyGrid[iCol, iRow])
            {
                patches.Add(patch);
                busyGrid[iCol, iRow] = true;
            }

        }

        /// <summary>
        /// Patch cells sit below the title band.
        /// </summary>
        private void DrawOnePatch(ChartPatch patch, int nPixPerPatchX, int nPixPerPatchY,
                                  int nPixelRowsTitle, LBBitmap bmp)
        {
            bmp.FillRectangle(patch.PrintRGB, patch.Column * nPixPerPatchX,
                 patch.Row * nPixPerPatchY + nPixelRowsTitle,
                nPixPerPatchX, nPixPerPatchY);
        }

        /// <summary>
        /// Stores the measured RGB on every White patch and returns the XYZ of the one with the
        /// largest Y, which may be darker than (1,1,1). Returns a zero vector if there are no
        /// whites.
        /// </summary>
        public Vector MeasureWhitePatches(LBBitmap bmp, double relFielSize, Morphing morph)
        {
            Vector foundMax = new Vector(3, 0);
            foreach (ChartPatch patch in AllPatches(ChartPatchType.White))
            {
                if (patch.PatchType == ChartPatchType.White)
                {
                    patch.MeasureRGB = ExtractOnePatch(bmp, CalcCorners(patch.Row, patch.Column, relFielSize), morph);

                    // find max EV: brightes patch value can be != (1,1,1)
                    Vector white = ColorCalc.SrgbToXYZ(patch.MeasureRGB);
                    if (white[1] > foundMax[1])
                    {
                        foundMax = white;
                    }
                }
            }

            return foundMax;
        }

        /// <summary>
        /// White patches must already have been placed. Each white's measured XYZ goes into the
        /// nearest node of an nWhiteGrid x nWhiteGrid map as maxValues divided by it element-wise,
        /// so dimmer areas get a gain above 1 (Y 0.95 over Y 0.90 gives about 1.056). The map is
        /// then used to correct every Normal patch.
        /// </summary>
        public void MeasureChart(LBBitmap bmp,
                                 double relFielSize,
                                 Morphing morph,
                                 ProgressItem progressItem,
                                 ColorCalcRGBToXYZ rgb2xyz)
        {
            MultiDim divLut = new MultiDim(2, nWhiteGrid);
            Vector maxValues = MeasureWhitePatches(bmp, relFielSize, morph);
            Vector pos01 = new Vector(2);
            double[] rgbArr = new double[3];
            foreach (ChartPatch patch in AllPatches(ChartPatchType.White))
            {
                // like XYZ
                rgb2xyz.DoRGBToXYZ((double[])patch.MeasureRGB, rgbArr);
                Vector xyz = new Vector(rgbArr);

                CalcPos01FromRowCol(pos01, patch);
                // Example: column 4 of a 16-column grid with base 1 gives 3 / 14 = 0.214, which
                // rounds to node 1 of the nodes 0, 0.25, ... 1.
                divLut[divLut.QuantizeToGridRound(pos01)] = maxValues.ArrayDivide(xyz);
            }

            MultiDim masks = new MultiDim(2, divLut.CountPerDim);
            // Nodes that no white reached get a zero gain and mask 1 so FillIsotropic fills them
            // in; measured nodes get mask 0.
            for (int i = 0; i < divLut.Lut.Length; i++)
            {
                if (divLut[i] == null)
                {
                    divLut[i] = new Vector(3, 0);
                    masks[i] = new Vector(1, 1);
                }
                else
                    masks[i] = new Vector(1, 0);
            }

            FillIsotropic fill = new FillIsotropic(divLut, masks);
            // Own progress item, so the fill step is not reported to the caller's progress.
            ProgressItem progressFill = new ProgressItem(100);
            fill.DoFill(progressFill);

            // apply from MQLut
            progressItem.Maximum = AllPatches(ChartPatchType.Normal).Count();
            foreach (ChartPatch patch in AllPatches(ChartPatchType.Normal))
            {
                Vector patchRGB = ExtractOnePatch(bmp, CalcCorners(patch.Row, patch.Column, relFielSize), morph);
                rgb2xyz.DoRGBToXYZ((double[])patchRGB, rgbArr);
                Vector xyz = new Vector(rgbArr);

                CalcPos01FromRowCol(pos01, patch);
                // Gain interpolated at the patch position, applied per XYZ channel, then converted
                // back to sRGB.
                xyz.ArrayMultiplyInplace(divLut.CalcInterpol(pos01));
                patch.MeasureRGB = ColorCalc.XyzToSrgb(xyz);
                progressItem.Value++;
                // Cancelling returns at once, so patches after this one keep their previous
                // MeasureRGB.
                if (progressItem.IsCanceled)
                    return;
            }
        }

        /// <summary>
        /// Maps the base column or row to 0 and the last one to 1, matching the node spacing of the
        /// white gain map.
        /// </summary>
        private void CalcPos01FromRowCol(Vector posPatch, ChartPatch wp)
        {
            posPatch[0] = (wp.Column - baseCol) / (double)(columns - baseCol - 1);
            posPatch[1] = (wp.Row - baseRow) / (double)(rows - baseRow - 1);
        }

        /// <summary>
        /// The outline is in 0..1 chart coordinates. It is mapped through the morph into image
        /// pixels, and the average color of all pixels inside it is returned, scanline by scanline.
        /// </summary>
        private static Vector ExtractOnePatch(LBBitmap bmp,
              Vector[] outline, Morphing morph)
        {
            Vector[] morphedOutline = new Vector[outline.Length];
            for (int i = 0; i < outline.Length; i++)
            {
                morphedOutline[i] = morph.OrigToMorphed(outline[i]);
                morphedOutline[i][0] *= bmp.Width;
                morphedOutline[i][1] *= bmp.Height;
            }

            int nLineMin = int.MaxValue;
            int nLineMax = int.MinValue;
            foreach (Vector vert in morphedOutline)
            {
                // Only whole scanlines fully inside the outline's vertical range are sampled.
                nLineMin = Math.Min(nLineMin, (int)Math.Ceiling(vert[1]));
                nLineMax = Math.Max(nLineMax, (int)Math.Floor(vert[1]));
            }

            // extract colors
            Vector sum = new Vector(3);
            double nPixNonZero = 0;
            for (int iLine = nLineMin; iLine <= nLineMax; iLine++)
            {
                // cut polygon
                double minX = 0;
                double maxX = 0;
                // HeMe.Intersects yields the horizontal span of the polygon on this scanline;
                // lines it reports as missed add nothing.
                if (HeMe.Intersects(morphedOutline, iLine, ref minX, ref maxX))
                {
                    // sum up all pixels
                    for (int iPixel = (int)(Math.Ceiling(minX));
                              iPixel <= (int)(Math.Floor(maxX)); iPixel++)
                    {
                        sum += bmp.GetPixel(iPixel, iLine);
                        // Counts every summed pixel, whatever its value.
                        nPixNonZero++;
                    }
                }
            }

            sum.ScaleInplace(1.0 / nPixNonZero);
            return sum;
        }

        /// <summary>
        /// Marks the layout stale, so the next FinalizeLayout runs again.
        /// </summary>
        public void AddPatch(ChartPatch patch)
        {
            patches.Add(patch);
            layoutDefined = false;
        }

        /// <summary>
        /// Adds nCount patches evenly spaced in RGB, both ends included; only the endpoints'
        /// PrintRGB is used, not the patches themselves. Black to white with nCount 3 gives 0, 0.5
        /// and 1.
        /// </summary>
        public void AddPatchGradient(ChartPatch from, ChartPatch to, int nCount)
        {
            Vector step = (to.PrintRGB - from.PrintRGB) / (double)(nCount - 1);

            for (int i = 0; i < nCount; i++)
            {
                ChartPatch newOne = new ChartPatch();
                newOne.PrintRGB = from.PrintRGB + step * i;
                AddPatch(newOne);
            }
        }

        /// <summary>
        /// Same as AddPatchGradient, but the steps are linear in XYZ and each one is converted back
        /// to sRGB.
        /// </summary>
        public void AddPatchGradientXYZ(ChartPatch from, ChartPatch to, int nCount)
        {
            Vector fromXYZ = ColorCalc.SrgbToXYZ(from.PrintRGB);
            Vector toXYZ = ColorCalc.SrgbToXYZ(to.PrintRGB);

            Vector step = (toXYZ - fromXYZ) / (double)(nCount - 1);

            for (int i = 0; i < nCount; i++)
            {
                ChartPatch newOne = new ChartPatch();
                newOne.PrintRGB = ColorCalc.XyzToSrgb(fromXYZ + step * i);
                AddPatch(newOne);
            }
        }

        /// <summary>
        /// Steps are linear in CIELAB relative to the D65 white point, and each one is converted
        /// back through XYZ to sRGB.
        /// </summary>
        public void AddPatchGradientLAB(ChartPatch from, ChartPatch to, int nCount)
        {
            ColorCalcLab xyz2lab = new ColorCalcLab(new WhitePoint(WhitePoint.WPType.D65White).Xyz);

            Vector fromLab = xyz2lab.XyzToLab(ColorCalc.SrgbToXYZ(from.PrintRGB));
            Vector toLab = xyz2lab.XyzToLab(ColorCalc.SrgbToXYZ(to.PrintRGB));

            Vector step = (toLab - fromLab) / (double)(nCount - 1);

            for (int i = 0; i < nCount; i++)
            {
                ChartPatch newOne = new ChartPatch();
                newOne.PrintRGB = ColorCalc.XyzToSrgb(xyz2lab.LabToXyz(fromLab + step * i));
                AddPatch(newOne);
            }
        }



        /// <summary>
        /// Returns the outline in 0..1 chart coordinates, centered in the cell; relSize is the
        /// fraction of the cell it covers. Column 4 of 16 is centered at x = 4.5 / 16 = 0.28125.
        /// </summary>
        private Vector[] CalcCorners(int iRow, int iCol, double relSize)
        {
            return ChartPatch.GetCorners(relSize / columns, relSize / rows, (iCol + 0.5) / columns, (iRow + 0.5) / rows);
        }

        /// <summary>
        /// Pairs the full outline with one at half the size.
        /// </summary>
        private ChartPatchLayoutInfo GenPatchInfo(double relSize, ChartPatch item)
        {
            return new ChartPatchLayoutInfo(item, CalcCorners(item.Row, item.Column, relSize),
                          CalcCorners(item.Row, item.Column, relSize * 0.5));
        }


        /// <summary>
        /// Lazy; reflects the patch list as it is when the caller enumerates it.
        /// </summary>
        public IEnumerable<ChartPatchLayoutInfo> AllPatchesLayout(double relSize)

        {
            foreach (ChartPatch item in patches)
            {
                yield return GenPatchInfo(relSize, item);
            }
        }

        /// <summary>
        /// Only Normal patches; whites and fillers are left out.
        /// </summary>
        public IEnumerable<IChartPatchRead> AllPatchesMeasurement()

        {
            foreach (ChartPatch item in AllPatches(ChartPatchType.Normal))
            {
                yield return item;
            }
        }

        public IEnumerable<ChartPatch> AllPatches(ChartPatchType filter)
        {
            foreach (ChartPatch patch in patches)
            {
                if (patch.PatchType == filter)
                {
                    yield return patch;
                }
            }
        }


        /// <summary>
        /// Steps per channel from the last CreateEquiRGBLayout call; 0 before one is made.
        /// </summary>
        public int NPerDim { get { return nPerDim; } }


        /// <summary>
        /// Replaces all patches with an nPerDim^3 RGB cube of values k / (nPerDim - 1); nPerDim 5
        /// gives 125 patches at 0, 0.25, 0.5, 0.75 and 1. Then it lays them out at once.
        /// </summary>
        public void CreateEquiRGBLayout(int nPerDim)
        {
            this.nPerDim = nPerDim;
            patches.Clear();
            // A fixed seed gives every patch the same constructor value on each run, so the layout
            // can be repeated.
            Random ranGen = new Random(0);

            double step = 1.0 / (nPerDim - 1);

            int count = 0;
            for (int r = 0; r < nPerDim; r++)
            {
                for (int g = 0; g < nPerDim; g++)
                {
                    for (int b = 0; b < nPerDim; b++)
                    {
                        ChartPatch patch = new ChartPatch(ranGen.Next());
                        count++;
                        patch.PrintRGB = HeMe.NewVect3(r * step, g * step, b * step);
                        AddPatch(patch);
                    }
                }
            }

            FinalizeLayout();
        }

        /// <summary>
        /// Sets the grid size directly and marks the layout as defined, so FinalizeLayout will not
        /// rearrange it. Whites go in first, then a Normal gray patch of 0.7 fills every remaining
        /// cell, row by row.
        /// </summary>
        public void CreateSpecialLayout(int nWhite, int nCols, int nRows)
        {
            patches.Clear();

            columns = nCols;
            rows = nRows;
            nWhiteGrid = nWhite;

            bool[,] busyGrid = new bool[columns, rows];
            for (int iCol = 0; iCol < nWhiteGrid; iCol++)
            {
                for (int iRow = 0; iRow < nWhiteGrid; iRow++)
                {
                    ChartPatch patch = new ChartPatch();

                    // Two rounding rules. For 5 whites on 11 columns, the integer form gives
                    // columns 0, 2, 5, 7 and 10; for 3 whites the other form gives 0, 5 and 10.
                    if (nWhiteGrid != 5)
                    {
                        patch.Column = (int)((iCol * (columns - 1) + 0.5) / (nWhiteGrid - 1));
                        patch.Row = (int)((iRow * (rows - 1) + 0.5) / (nWhiteGrid - 1));
                    }
                    else
                    {
                        patch.Column = (iCol * (columns - 1) + 1) / (nWhiteGrid - 1);
                        patch.Row = (iRow * (rows - 1) + 1) / (nWhiteGrid - 1);
                    }

                    patch.PatchType = ChartPatchType.White;
                    patch.PrintRGB = new Vector(3, 1);

                    // Unlike FinalizeLayout, a white is added even when its cell is already
                    // marked.
                    patches.Add(patch);
                    busyGrid[patch.Column, patch.Row] = true;
                }
            }

            for (int iRow = 0; iRow < rows; iRow++)
            {
                for (int iCol = 0; iCol < columns; iCol++)
                {
                    if (!busyGrid[iCol, iRow])
                    {
                        ChartPatch patch = new ChartPatch();
                        patch.PatchType = ChartPatchType.Normal;
                        patch.Column = iCol;
                        patch.Row = iRow;
                        patch.PrintRGB = new Vector(3, 0.7);

                        patches.Add(patch);
                        busyGrid[iCol, iRow] = true;
                    }
                }
            }
            layoutDefined = true;
        }
    }
}
