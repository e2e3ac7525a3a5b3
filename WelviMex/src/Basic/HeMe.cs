/*
 * A static toolbox of extension and helper methods for a Windows Forms program that covers
 * application paths and version info, exception message boxes, clamping, small vector and matrix
 * helpers, string trimming, file and object comparison, polygon scanline tests, linear regression
 * and hex dumps. The methods share no state, so they can be called in any order. Several build on
 * each other: the vector Bound overloads reuse the generic Bound, IsInsidePolygon relies on
 * Intersects, which in turn calls the range overload of Intersect once per edge, and failures in
 * ValueEqual and GetSpecialFolderPathShowExMB are reported through ExceptionMessageBox.
 */
using WelviMex.Basic.Properties;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;

namespace WelviMex.Basic
{
    public static class HeMe
    {

        public static string GetFullPathInAppDir(string fileName)
        {
            // Application.StartupPath is the folder of the running executable, so a bare file name
            // resolves next to the program rather than against the current working directory.
            return Path.Combine(Application.StartupPath, fileName);
        }


        public static string GetSpecialFolderPathShowExMB(Environment.SpecialFolder folder)
        {
            string commonAppDataFolder = Environment.GetFolderPath(folder);
            // A missing folder only raises an error box; the path is returned either way, so
            // callers still get the value that GetFolderPath produced.
            if (!Directory.Exists(commonAppDataFolder))
            {
                HeMe.ExceptionMessageBox(new Exception(Resources.Error_SpecialFolderNotValid + folder.ToString()));
            }

            return commonAppDataFolder;
        }


        public static string ExeVersion
        {
            get
            {
                // The ProductVersion string is read from the file version resource of the assembly
                // file on disk.
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            }
        }


        public static string ExeCreationTime
        {
            get
            {
                string exePath = Assembly.GetExecutingAssembly().Location;
                // This is the file system creation time of the assembly file, formatted as a short
                // date in the current culture.
                DateTime exeCreationTime = File.GetCreationTime(exePath);
                return exeCreationTime.ToShortDateString();
            }
        }


        public static void ExceptionMessageBox(this Exception ex, string text, string caption)
        {
            // The box shows the caller's text, a blank line, the exception message, a blank line,
            // the exception source and then the stack trace.
            MessageBox.Show(text + System.Environment.NewLine
                + System.Environment.NewLine + ex.Message + System.Environment.NewLine
                + System.Environment.NewLine + ex.Source + System.Environment.NewLine + ex.StackTrace, caption,
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        private static void ExceptionMessageBoxDefaultText(Exception ex, string caption)
        {
            // The standard error text comes from the resources, so only the caption varies.
            ExceptionMessageBox(ex, Resources.Error_colymp_Error, caption);
        }


        public static void ExceptionMessageBox(this Exception ex)
        {
            // An empty caption is passed, so the box has no title text.
            ExceptionMessageBoxDefaultText(ex, "");
        }


        /// <summary>
        /// Returns input bounded within both inclusive parameters
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="input"></param>
        /// <param name="lower"></param>
        /// <param name="higher"></param>
        /// <returns></returns>
        public static T Bound<T>(this T input, T lower, T higher) where T : IComparable<T>
        {
            // Lower is tested first, so if lower is greater than higher, an input below lower
            // returns lower.
            if (input.CompareTo(lower) < 0)
            {
                return lower;
            }

            if (input.CompareTo(higher) > 0)
            {
                return higher;
            }

            return input;
        }

        /// <summary>
        /// Sets input bounded within both inclusive parameters by reference
        /// </summary>
        ///
        /// <param name="inOut"></param>
        /// <param name="lower"></param>
        /// <param name="higher"></param>
        /// <returns></returns>
        public static void BoundInPlace<T>(ref T inOut, T lower, T higher) where T : IComparable<T>
        {
            if (inOut.CompareTo(lower) < 0)
            {
                inOut = lower;
                // The early return skips the upper test once the value has been raised to lower.
                return;
            }

            if (inOut.CompareTo(higher) > 0)
            {
                inOut = higher;

            }
        }


        /// <summary>
        /// The vector is changed in place, element by element, using the generic Bound with the
        /// same limits for every element.
        /// </summary>
        public static void Bound(this Vector v, double lower, double higher)
        {
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = HeMe.Bound<double>(v[i], lower, higher);
            }
        }


        /// <summary>
        /// The limits apply per element, so lower and higher must have at least as many elements as
        /// v.
        /// </summary>
        public static void Bound(this Vector v, Vector lower, Vector higher)
        {
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = HeMe.Bound<double>(v[i], lower[i], higher[i]);
            }
        }


        public static Vector CreateVectFromArray<T>(this T[] arr)
        {
            Vector v = new Vector(arr.Length);
            for (int i = 0; i < arr.Length; i++)
            {
                v[i] = System.Convert.ToDouble(arr[i]);
            }
            return v;
        }


        public static int[] CreateArrayFromVect(Vector v)
        {
            int[] a = new int[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                // Adding 0.5 and then casting truncates toward zero, so 2.5 becomes 3 and 2.4
                // becomes 2.
                a[i] = (int)(v[i] + 0.5);
            }
            return a;
        }


        /// <summary>
        /// Sets this vector to contain the values of another.
        /// </summary>
        /// <param name="v"></param>
        /// <param name="other"></param>
        public static void SetInPlace(this Vector v, Vector other)
        {
            // The loop runs over other's length, so v must be at least that long, and any extra
            // elements of v keep their old values.
            for (int i = 0; i < other.Length; i++)
            {
                v[i] = other[i];
            }
        }


        public static Vector NewVect3(double v0, double v1, double v2)
        {
            Vector v = new Vector(3);
            v[0] = v0;
            v[1] = v1;
            v[2] = v2;
            return v;
        }


        public static Vector NewVect2(double v0, double v1)
        {
            // Builds the two-element vector with an index initializer instead of separate
            // assignments.
            return new Vector(2) { [0] = v0, [1] = v1 };
        }


        public static Vector MultiplyV(this Matrix m, Vector rhs)
        {
            // The vector length must equal the column count, or an ArgumentException is thrown.
            if (rhs.Length != m.ColumnCount)
            {
                throw new ArgumentException(Resources.Error_Wrong_Dimensions_of_Matrix_and);
            }

            Vector result = new Vector(m.RowCount);

            for (int i = 0; i < m.RowCount; i++)
            {
                // Each result element is the dot product of rhs with row i of the matrix, giving a
                // result of length RowCount.
                result[i] = Vector.ScalarProduct(rhs, new Vector(m.GetArray()[i]));
            }

            return result;
        }


        public static string ToStringPlain(this Vector v)
        {
            // Appends a trailing tab, so (1, 2) becomes "1\t2\t" and an empty vector becomes "\t".
            return v.ToStringPlainNoFinTab() + "\t";
        }


        public static string ToStringPlainNoFinTab(this Vector v)
        {
            StringBuilder sb = new StringBuilder();
            if (v.Length > 0)
            {
                // Every element except the last gets a following tab, so (1, 2) becomes "1\t2"; an
                // empty vector yields an empty string.
                for (int i = 0; i < v.Length - 1; i++)
                {
                    sb.Append(v[i]);
                    sb.Append("\t");
                }
                sb.Append(v[v.Length - 1]);
            }
            return sb.ToString();
        }


        public static string Left(this string source, int count)
        {
            // A count at or beyond the length returns the whole string.
            return source.Length < count ? source : source.Substring(0, count);
        }


        public static string Right(this string source, int count)
        {
            int ind = source.Length;
            // Takes the last count characters; a count longer than the string returns it
            // unchanged.
            return ind < count ? source : source.Substring(ind - count, count);
        }


        public static string ShortenPath(this string source, int maxLength = 100)
        {
            if (source.Length > maxLength)
            {
                // About a tenth of maxLength is kept from the start, and the rest, minus five,
                // from the end; with maxLength 100 that is 10 characters, "..." and 85 characters,
                // 98 in all.
                int rightLength = (int)(maxLength * 0.1);
                return Left(source, rightLength) + "..." + Right(source, maxLength - rightLength - 5);

            }

            return source;
        }



        public static bool CompareFiles(string File1, string File2)
        {
            FileInfo Info1 = new FileInfo(File1);
            FileInfo Info2 = new FileInfo(File2);

            // Comparing the sizes first avoids reading two files that cannot match.
            if (Info1.Length != Info2.Length)
            {
                return false;
            }

            // Both files are read fully into memory before comparing byte by byte.
            byte[] FB1 = File.ReadAllBytes(File1);
            byte[] FB2 = File.ReadAllBytes(File2);

            if (FB1.Length != FB2.Length)
            {
                return false;
            }

            for (int i = 0; i <= FB2.Length - 1; i += 1)
            {
                if (FB1[i] != FB2[i])
                {
                    return false;
                }
            }

            return true;
        }


        public static bool ApproxEqual(double d1, double d2)
        {
            // The default tolerance of 1e-10 is relative except when one value is zero.
            return ApproxEqual(d1, d2, 1e-10);
        }


        public static bool ApproxEqualE4(double d1, double d2)
        {
            return ApproxEqual(d1, d2, 1e-4);
        }


        public static bool ApproxEqual(double d1, double d2, double maxRelDiff)
        {
            // Exact equality returns early, which also covers two zeros and matching infinities.
            if (d1 == d2)
            {
                return true;
            }
            if (d1 == 0.0 || d2 == 0.0)
            {
                // With one value zero a relative measure is meaningless, so the absolute
                // difference is used instead.
                return Math.Abs(d1 - d2) < maxRelDiff;
            }
            // The difference is divided by the absolute sum, so 1 and 1.0000000001 give about
            // 5e-11 and match; double.Epsilon keeps d1 = -d2 from dividing by zero, so 1 and -1
            // give a huge ratio and do not match.
            return Math.Abs(d1 - d2) / (Math.Abs(d1 + d2) + double.Epsilon) < maxRelDiff;
        }


        public static bool ValueEqual(this Array one, Array other)
        {
            // Structural comparison checks elements one by one, so two distinct arrays with the
            // same contents are equal.
            return StructuralComparisons.StructuralEqualityComparer.Equals(one, other);
        }


        public static bool ValueEqual(this object one, object other)
        {
            bool result = true;
            // Two nulls are equal and are not serialized.
            if (one == null && other == null)
            {
                result = true;
            }
            else if (one == null && other != null)
            {
                result = false;
            }
            else if (one != null && other == null)
            {
                result = false;
            }
            else
            {
                try
                {
                    // Both objects are serialized with BinaryFormatter and their raw stream
                    // buffers are compared structurally, so equality means identical serialized
                    // bytes.
                    BinaryFormatter formatter = new BinaryFormatter();

                    MemoryStream memoryStream = new MemoryStream();
                    formatter.Serialize(memoryStream, one);

                    MemoryStream memoryStream2 = new MemoryStream();
                    formatter.Serialize(memoryStream2, other);

                    result = ValueEqual((Array)memoryStream.GetBuffer(), (Array)memoryStream2.GetBuffer());
                }
                catch (Exception ex)
                {
                    // Any serialization failure, such as a type not marked serializable, shows an
                    // error box and counts as not equal.
                    HeMe.ExceptionMessageBox(ex);
                    result = false;
                }
            }
            return result;
        }


        public static object DeepObjectCopy(object original)
        {
            if (original == null)
            {
                return null;
            }

            MemoryStream stream = new MemoryStream();
            var formatter = new BinaryFormatter();
            // The serialize and deserialize round trip gives a copy of the whole object graph, so
            // every object in it must be serializable; exceptions are not caught here.
            formatter.Serialize(stream, original);
            // The stream must be rewound to the start before Deserialize can read back what was
            // just written.
            stream.Seek(0, SeekOrigin.Begin);
            var copy = formatter.Deserialize(stream);
            stream.Close();
            return copy;
        }


        public static int LengthOrZero(Array a)
        {
            // A null array counts as length 0.
            return a?.Length ?? 0;
        }


        // Utility methods for intptr arithmetic
        public static IntPtr Add(this IntPtr ptr, int offSet)
        {
            // The sum is formed through the 64-bit value of the pointer, so the offset may be
            // negative.
            return new IntPtr(ptr.ToInt64() +offSet);
        }


        public static int[] Add(this int[] sum1, int[] sum2)
        {
            // The length comes from sum1, so sum2 must be at least as long; Sub follows the same
            // rule.
            int numComponents = sum1.Length;
            int[] result = new int[numComponents];

            for (int ix = 0; ix < numComponents; ix++)
            {
                result[ix] = sum1[ix] + sum2[ix];
            }

            return result;
        }



        public static int[] Sub(this int[] sum1, int[] sum2)
        {
            int numComponents = sum1.Length;
            int[] result = new int[numComponents];

            for (int ix = 0; ix < numComponents; ix++)
            {
                result[ix] = sum1[ix] - sum2[ix];
            }

            return result;
        }


        /// <summary>
        /// Returns the position of the intersection of a 2d line with a horizontal line,
        /// or null if there is no intersection.
        /// If the lines are parallel within their extent, the lower x end of the segment is returned.
        /// </summary>
        public static Vector Intersect(Vector p0, Vector p1, double yConst)
        {
            Vector result = null;
            // The segment is hit only if yConst lies between the two end heights, inclusive, in
            // either order.
            if ((p0[1] <= yConst && yConst <= p1[1]) || (p0[1] >= yConst && yConst >= p1[1]))
            {
                result = new Vector(2);
                result[1] = yConst;
                // A horizontal segment at exactly yConst touches the line along its whole length,
                // and its lower x end stands for it.
                if (p0[1] == p1[1])
                {
                    // Parallel lines. Return the lower x end as representative
                    result[0] = Math.Min(p0[0], p1[0]);
                }
                else
                {
                    // A vertical segment would give an infinite slope, so its x is used directly.
                    if(p0[0] == p1[0])
                    {
                        result[0] = p0[0];
                    }
                    else
                    {
                        double m = (p1[1] - p0[1]) / (p1[0] - p0[0]);
                        // For p0 (0, 0), p1 (2, 4) and yConst 1, m is 2 and x is 0 + 1 / 2 = 0.5.
                        result[0] = p0[0] + (yConst - p0[1]) / m;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Returns min max of interval where the 2d line intersects with a horizontal line,
        /// or false if there is no intersection.
        /// </summary>
        public static bool Intersect(Vector p0, Vector p1, double yConst, ref double xLow, ref double xHigh)
        {
            // Uses the same inclusive height test as the single-point overload; on a miss xLow and
            // xHigh are left unchanged.
            if ((p0[1] <= yConst && yConst <= p1[1]) || (p0[1] >= yConst && yConst >= p1[1]))
            {
                // Horizontal line extent intersects with segment.
                if (p0[1] == p1[1])
                {
                    // Line is horizontal and same height as scanline. Return whole line extent
                    xLow = Math.Min(p0[0], p1[0]);
                    // A horizontal segment at yConst covers the interval between its two x ends.
                    xHigh = Math.Max(p0[0], p1[0]);
                }
                else
                {
                    if (p0[0] == p1[0])
                    {
                        // A vertical or sloped segment crosses at a single point, so both bounds
                        // get the same x.
                        xLow = xHigh = p0[0];
                    }
                    else
                    {
                        double m = (p1[1] - p0[1]) / (p1[0] - p0[0]);
                        xLow = xHigh = p0[0] + (yConst - p0[1]) / m;
                    }
                }
                return true;
            }
            return false;
        }


        public static bool Intersects(Vector[] polygon, double yConst, ref double xLow, ref double xHigh)
        {
            bool result = false;

            // The bounds start at the extremes, so the first crossing found sets both of them.
            xLow = double.MaxValue;
            xHigh = double.MinValue;

            for (int i = 0; i < polygon.Length; ++i)
            {
                double xl = double.MaxValue;
                double xh = double.MinValue;
                // The modulo joins the last vertex to the first, closing the polygon; an empty
                // polygon skips the loop and returns false.
                if (Intersect(polygon[i], polygon[(i + 1) % polygon.Length], yConst, ref xl, ref xh))
                {
                    xLow = Math.Min(xLow, xl);
                    xHigh = Math.Max(xHigh, xh);
                    result = true;
                }
            }

            return result;
        }


        public static bool IsInsidePolygon(Vector pos, Vector[] polygon)
        {
            double left = 0;
            double right = 0;
            // The point counts as inside when its x lies between the leftmost and rightmost edge
            // crossings at its own height, inclusive, so points on the border count as inside.
            if (HeMe.Intersects(polygon, pos[1], ref left, ref right) && left <= pos[0] && pos[0] <= right)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Given vector v of 0, project 1d coordinate to [0, 1] cube
        /// </summary>
        /// <param name="v"></param>
        public static void ProjectVector01(this Vector v)
        {
            // Only the single component nearest to 0 or to 1 is changed; a null or empty vector is
            // left as is.
            if (v != null && v.Length > 0)
            {
                double distBest = Math.Abs(v[0]);
                int indBest = 0;
                for (int i = 0; i < v.Length; i++)
                {
                    // Distances to 0 and to 1 are both checked, and strict comparison keeps the
                    // earliest index on ties; for (0.3, 0.9, 0.5) index 1 wins with distance 0.1.
                    if (Math.Abs(v[i]) < distBest)
                    {
                        distBest = Math.Abs(v[i]);
                        indBest = i;
                    }
                    if (Math.Abs(v[i] - 1) < distBest)
                    {
                        distBest = Math.Abs(v[i] - 1);
                        indBest = i;
                    }
                }
                // The chosen component snaps to whichever end it is nearer, so 0.9 becomes 1 and
                // 0.3 would become 0.
                if (v[indBest] < 0.5)
                {
                    v[indBest] = 0;
                }
                else
                {
                    v[indBest] = 1;
                }
            }
        }


        /// <summary>
        /// Least squares fit of a straight line y = m * x + y0 through the given points.
        /// </summary>
        /// <param name="xValues"></param>
        /// <param name="yValues"></param>
        /// <param name="m"></param>
        /// <param name="y0"></param>
        /// <param name="yResSum"></param>
        /// <param name="yVariance"></param>
        public static bool LinearRegression(Vector xValues, Vector yValues, ref double m, ref double y0, ref double yResSum, ref double yVariance)
        {
            // Unequal lengths or fewer than two points return false and leave every ref argument
            // untouched.
            if (xValues.Length == yValues.Length && xValues.Length >= 2)
            {
                double xAvg = xValues.Average();
                double yAvg = yValues.Average();

                Vector xDev = xValues.Subtract(xAvg);
                Vector yDev = yValues.Subtract(yAvg);

                // ScalarMultiply with a vector is the dot product, so this is the sum of squared x
                // deviations.
                double xxSum = xDev.ScalarMultiply(xDev);
                if (xxSum == 0)
                {
                    // When all x values are equal the sum is zero, and double.Epsilon replaces it
                    // to avoid dividing by zero.
                    xxSum = double.Epsilon;
                }

                // For x (0, 1, 2) and y (1, 3, 5), the deviations are (-1, 0, 1) and (-2, 0, 2),
                // so m is 4 / 2 = 2 and y0 is 3 - 2 * 1 = 1.
                m = xDev.ScalarMultiply(yDev) / xxSum;
                y0 = yAvg - m * xAvg;

                yResSum = 0.0;
                for (int i = 0; i < xValues.Length; i++)
                {
                    // The residual sum is the sum of squared differences from the fitted line, 0
                    // for the perfect fit above.
                    double residual = yValues[i] - (y0 + m * xValues[i]);
                    yResSum += residual * residual;
                }

                yVariance = 0;
                foreach (double y in yValues)
                {
                    // This is the total sum of squared deviations from the mean, not divided by
                    // the count, so the example above gives 4 + 0 + 4 = 8.
                    yVariance += (y - yAvg) * (y - yAvg);
                }
                return true;
            }

            return false;
        }



        public static void EnsureFolderInFileNamePath(this string path)
        {
            // Only the folder part of the path is created; the file itself is not touched.
            EnsureDirectory(Path.GetDirectoryName(path));
        }


        public static void EnsureDirectory(string directoryName)
        {
            // If parent==Directory.GetCurrentDirectory then an empty string is passed.
            // In this case, it is already sure that the Directory exists
            if (directoryName.Length > 0 && Directory.Exists(directoryName) == false)
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(directoryName);
            }
        }


        public static string HexDump(byte[] bytes, int bytesPerLine = 16)
        {
            if (bytes == null)
            {
                return "(null)";
            }
            int bytesLength = bytes.Length;

            char[] HexChars = "0123456789ABCDEF".ToCharArray();


            // Each line starts with the 8 hex digit offset followed by 3 spaces.
            int firstHexColumn =
                  11;                       // 8 characters for the address + 3 spaces

            // With 16 bytes per line the hex area ends at column 11 + 48 + 1 + 2 = 62, where the
            // character column starts; the +1 is the extra gap after every 8 bytes.
            int firstCharColumn = firstHexColumn + bytesPerLine * 3
                          + (bytesPerLine - 1) / 8 + 2;            // - 1 spaces in the middle + 2 spaces after

            int lineLength = firstCharColumn + bytesPerLine
                           + Environment.NewLine.Length;            // Carriage return and line feed (should normally be 2)

            // One line buffer, prefilled with spaces and ending in a newline, is reused for every
            // output line.
            char[] line = (new String(' ', lineLength - Environment.NewLine.Length) + Environment.NewLine).ToCharArray();

            // Capacity is the number of lines, rounded up, times the line length, so the builder
            // needs no growth.
            StringBuilder result = new StringBuilder((bytesLength + bytesPerLine - 1) / bytesPerLine * lineLength);

            for (int i = 0; i < bytesLength; i += bytesPerLine)
            {
                // The offset of the line's first byte is written as 8 hex digits, highest nibble
                // first.
                line[0] = HexChars[(i >> 28) & 0xF];
                line[1] = HexChars[(i >> 24) & 0xF];
                line[2] = HexChars[(i >> 20) & 0xF];
                line[3] = HexChars[(i >> 16) & 0xF];
                line[4] = HexChars[(i >> 12) & 0xF];
                line[5] = HexChars[(i >> 8) & 0xF];
                line[6] = HexChars[(i >> 4) & 0xF];
                line[7] = HexChars[(i) & 0xF];

                int hexColumn = firstHexColumn;
                int charColumn = firstCharColumn;

                for (int j = 0; j < bytesPerLine; j++)
                {
                    // An extra space is inserted before every eighth byte after the first.
                    if (j > 0 && (j & 7) == 0)
                    {
                        hexColumn++;
                    }
                    // Past the end of the data the hex and character cells are blanked, because
                    // the reused buffer still holds the previous line's values.
                    if (i + j >= bytesLength)
                    {
                        line[hexColumn] = ' ';
                        line[hexColumn + 1] = ' ';
                        line[charColumn] = ' ';
                    }
                    else
                    {
                        byte b = bytes[i + j];
                        line[hexColumn] = HexChars[(b >> 4) & 0xF];
                        line[hexColumn + 1] = HexChars[b & 0xF];
                        // Control bytes below 32 show as '.', and every other byte is cast
                        // directly to a character.
                        line[charColumn] = b < 32 ? '.' : (char)b;
                    }
                    hexColumn += 3;
                    charColumn++;
                }
                result.Append(line);
            }
            return result.ToString();
        }


        /// <summary>
        /// Strips whatever is after a 0. If there is no 0, just returns the configPathname.
        /// </summary>
        /// <param name="configPathname"></param>
        /// <returns></returns>
        public static string StripZeroTrailing(this string configPathname)
        {
            // Cuts at the first null character, so "abc\0xyz" becomes "abc"; without one the
            // string is returned unchanged.
            int indexOfZero = configPathname.IndexOf('\0');
            if (indexOfZero >= 0)
            {
                return configPathname.Substring(0, indexOfZero);
            }
            return configPathname;
        }


        /// <summary>
        /// append a line and a new line to a string
        /// </summary>
        /// <param name="theString"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        public static string AppendLine(this string theString, string line)
        {
            // Strings are immutable, so the assignment does not change the caller's variable and
            // only the returned string holds the new text.
            return theString += line + System.Environment.NewLine;
        }


        public static byte[] StreamToArray(Stream input)
        {
            if (input is MemoryStream)
            {
                // ToArray on a MemoryStream returns its whole contents, regardless of the current
                // position.
                return (input as MemoryStream).ToArray();
            }
            else
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // For other streams only the data from the current position to the end is
                    // copied.
                    input.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }


        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            // Behaves like Bound: min is tested first, so with min above max a value below min
            // returns min.
            if (val.CompareTo(min) < 0) return min;
            else if (val.CompareTo(max) > 0) return max;
            else return val;
        }
    }
}
