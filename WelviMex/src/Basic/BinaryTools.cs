using System.Runtime.InteropServices;

namespace WelviMex.Basic
{
    /// <summary>
    /// Klasse mit allgmeinen Statischen Methoden
    /// </summary>
    public class BinaryTools
    {
        /// <summary>
        /// Byte-Array soll in eine Struktur übertragen werden
        /// </summary>
        /// <typeparam name="T">Struktur</typeparam>
        /// <param name="data">Byte-Array</param>
        /// <returns>Strukturdefinition</returns>
        public static T ByteToStruct<T>(byte[] data) where T : struct
        {
            // The array is pinned so the garbage collector cannot move it while its address is
            // read. Only the pointer is passed, so data must hold at least Marshal.SizeOf(T)
            // bytes.
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            T result = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            handle.Free();
            return result;
        }

        /// <summary>
        /// Struktur soll in ein Byte-array übertragen werden
        /// </summary>
        /// <typeparam name="T">Struktur</typeparam>
        /// <param name="theStruct">struktur</param>
        /// <returns>Byte array</returns>
        public static byte[] StructToByte<T>(T theStruct) where T : struct
        {
            // The buffer has exactly the marshalled size of T, which can differ from the managed
            // size.
            byte[] arr = new byte[Marshal.SizeOf(typeof(T))];
            GCHandle handle = GCHandle.Alloc(arr, GCHandleType.Pinned);
            Marshal.StructureToPtr(theStruct, handle.AddrOfPinnedObject(), true);
            handle.Free();
            return arr;
        }
    }
}
