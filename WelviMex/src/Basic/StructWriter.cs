/*
 * Writes an object to a stream as binary by reflection, in the same layout StructReader reads.
 * WriteObject recurses through enums, primitives, arrays and public fields, and reverses
 * multi-byte values so the most significant byte comes first. A UInt32 field marked ArrayCount, or
 * a field marked ArraySize, sets a pending length in u32SizeVar and bIsSizeVar. The next array
 * written must match that length exactly, and writing any array clears the pending length.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using WelviMex.Basic.Properties;
using System.Xml.Serialization;
namespace WelviMex.Basic
{
    public class StructWriter : BinaryWriter
    {
        public StructWriter(Stream input)
            : base(input)
        {
        }

        /// <summary>
        /// Nothing here reassigns oObject, but a null ArraySize field is replaced by a new array
        /// inside the object being written, so the caller's object can change.
        /// </summary>
        public void WriteObject(ref object oObject)
        {
            Type type = oObject.GetType();

            // The type Enum is a uint32, but arg.IsPrimitive is false
            if (type.IsEnum)
            {
                UInt32 uVariable = Convert.ToUInt32(oObject);
                // BinaryWriter writes a UInt32 least significant byte first, so swapping first
                // puts the bytes out most significant first: the value 1 becomes 0x01000000 and is
                // written as 00 00 00 01.
                UInt32 decoded = ((uVariable & 0xFF000000u) >> 24) | ((uVariable & 0x00FF0000u) >> 8) | ((uVariable & 0x0000FF00u) << 8) | ((uVariable & 0x000000FFu) << 24);
                Write(decoded);
                return;
            }

            if (type.IsPrimitive)
            {
                int size = Marshal.SizeOf(type);
                byte[] arr = new byte[size];

                IntPtr ptr = Marshal.AllocHGlobal(size);
                // StructureToPtr copies the boxed primitive into unmanaged memory so its raw bytes
                // can be read back into arr.
                Marshal.StructureToPtr(oObject, ptr, false);

                Marshal.Copy(ptr, arr, 0, size);
                // Reversal gives the most-significant-first order that the reader undoes; a UInt16
                // of 0x1234 is written as 12 34 on a little-endian host.
                if (size > 1)
                    Array.Reverse(arr);
                Write(arr);

                // Free the unmanaged memory.
                Marshal.FreeHGlobal(ptr);
                return;
            }

            if (type.IsArray)
            {
                Array array = (Array)oObject;

                int nArrayLength = array != null ? array.Length : 0;

                // If a SerializeAsSizeVar was set, we verify that the count
                // of elements are as expected
                if (bIsSizeVar && nArrayLength != (int)u32SizeVar)
                    throw new VariablesDoNotMatch();

                if (array != null)
                {
                    // Two special cases, byte array is serialized as is
                    // (we don't fool around with UTF8)
                    if (array.GetType().GetElementType() == typeof(UInt16))
                    {
                        UInt16[] array16 = (UInt16[])array;
                        for (int i = 0; i < array.Length; i++)
                        {
                            Write((byte)(array16[i] >> 8));
                            Write((byte)(array16[i] & 0xff));
                        }
                    }

                    else if (array.GetType().GetElementType() == typeof(Int16))
                    {
                        Int16[] array16 = (Int16[])array;
                        for (int i = 0; i < array.Length; i++)
                        {
                            // High byte then low byte; an Int16 of -2 is written as FF FE, because
                            // the shift keeps the sign and the cast keeps the low eight bits.
                            Write((byte)(array16[i] >> 8));
                            Write((byte)(array16[i] & 0xff));
                        }
                    }

                    else if (array.GetType().GetElementType() == typeof(byte))
                    {
                        // Nothing to do
                        byte[] array8 = (byte[])array;
                        Write(array8);
                    }

                    else
                    {
                        for (int i = 0; i < array.Length; i++)
                        {

                            object aObj = array.GetValue(i);
                            if (aObj == null)
                            {
                                // A null element stops the write with ArrayEntryIsNull, and the
                                // bytes already written stay in the stream.
                                throw new ArrayEntryIsNull();
                            }
                            WriteObject(ref aObj);
                        }
                    }
                }
                // Cleared after every array, so a count applies to one array only; a count whose
                // array has not been reached yet stays pending.
                bIsSizeVar = false;
                return;
            }

            if (String.Compare(type.FullName, "System.String", true) == 0)
            {
                throw new NotImplementedException(Resources.Error_Strings_are_not_yet_supportet_);
            }

            if ((type.IsValueType || type.IsClass))
            {
                foreach (FieldInfo fieldInfo in type.GetFields())
                {
                    // Only UInt32 count fields set the pending length, and the field's own value
                    // is used, so the caller must keep it equal to the array's length or the array
                    // write throws VariablesDoNotMatch; counts of other integer types are written
                    // without a check.
                    if (fieldInfo.IsDefined(typeof(ArrayCount), false))
                    {
                        if (fieldInfo.FieldType == typeof(UInt32))
                        {
                            u32SizeVar = (UInt32)fieldInfo.GetValue(oObject);
                            bIsSizeVar = true;
                        }
                    }
                    else
                    {
                        // Handle the var size from before
                        Attribute sizeAttribute = Attribute.GetCustomAttribute(fieldInfo, typeof(ArraySize), false);
                        if (sizeAttribute != null)
                        {
                            // A null array under ArraySize is replaced by a default-filled array
                            // of that size, so numeric arrays are written as zeros, while arrays
                            // of class types then fail with ArrayEntryIsNull.
                            u32SizeVar = ((ArraySize)sizeAttribute).GetSize();
                            if (fieldInfo.GetValue(oObject) == null)
                            {
                                Array emptyArray = Array.CreateInstance(fieldInfo.FieldType.GetElementType(), u32SizeVar);
                                fieldInfo.SetValue(oObject, emptyArray);
                            }
                            bIsSizeVar = true;
                        }
                    }
                    // Every field is written, the count field before its array included; a null
                    // field value throws ArrayEntryIsNull.
                    object o = fieldInfo.GetValue(oObject);
                    if (o != null)
                        WriteObject(ref o);
                    else
                        throw new ArrayEntryIsNull();
                }
            }
        }

        /// <summary>
        /// The pending array length and its flag, shared across the fields and nested calls of one
        /// writer instance.
        /// </summary>
        UInt32 u32SizeVar=0;
        bool bIsSizeVar = false;
    }
}
