/*
 * Fills a caller-built object from a binary stream by reflection, recursing through enums,
 * primitives, arrays and public fields. Multi-byte values are byte-reversed, so the stream is read
 * most significant byte first. An array is resized only when a field carries ArraySize or an
 * earlier integer field carries ArrayCount. Those attributes leave a pending length in u32SizeVar
 * and bIsSizeVar that the next array field consumes. The pending length lives on the reader
 * instance, so it carries over between fields and between recursive calls.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using WelviMex.Basic.Properties;
using System.Xml.Serialization;
namespace WelviMex.Basic
{
    public class StructReader : BinaryReader
    {

        public StructReader(Stream input)
            : base(input)
        {
        }

        /// <summary>
        /// Reads into the value that oObject holds and replaces it, because primitives and enums
        /// arrive boxed and must be reassigned; arrays are filled in place, and their current
        /// length decides how many elements are read. oObject must not be null, because its runtime
        /// type drives every branch.
        /// </summary>
        public void ReadObject(ref object oObject)
        {
            Type type = oObject.GetType();

            // An Enum should be a uint, but Type.IsPrimitive is false for an Enum
            if (type.IsEnum)
            {
                // ReadUInt32 assembles the bytes least significant first, so the swap restores
                // stream order: the bytes 00 00 00 01 are read as 0x01000000 and become 1.
                UInt32 decoded = ReadUInt32();
                UInt32 encoded = ((decoded & 0xFF000000u) >> 24) | ((decoded & 0x00FF0000u) >> 8) | ((decoded & 0x0000FF00u) << 8) | ((decoded & 0x000000FFu) << 24);
                oObject = Enum.ToObject(type, encoded);
                return;
            }

            if (type.IsPrimitive)
            {
                int size = Marshal.SizeOf(type);
                // A short read returns fewer bytes instead of failing, which is why the length is
                // checked explicitly.
                byte[] bBytes = ReadBytes(size);
                if (bBytes.Length < size)
                    throw new EndOfStreamException();

                // Reversing turns the most-significant-first stream bytes into the order
                // PtrToStructure expects on a little-endian host; a UInt32 stored as 00 00 01 00
                // becomes 256.
                if (size > 1)
                    Array.Reverse(bBytes);

                // Allocate unmanaged memory
                IntPtr pStructData = Marshal.AllocHGlobal(size);

                // Copy the byte array to the allocated structure, so we can call PtrToStructure 
                // and try to cast the unmanaged byte array to a structure
                Marshal.Copy(bBytes, 0, pStructData, size);

                // PtrToStructure reinterprets the copied bytes as a boxed value of the same
                // primitive type.
                oObject = Marshal.PtrToStructure(pStructData, type);
                Marshal.FreeHGlobal(pStructData);

                return;
            }

            if (type.IsArray)
            {
                Array array = oObject as Array;
                if (array != null)
                {
                    // Check for BYTE and WORD array
                    if (array.GetType().GetElementType() == typeof(UInt16))
                    {
                        // Each element is built high byte first: the bytes 0x12 then 0x34 give
                        // 0x1234.
                        UInt16[] array16 = (UInt16[])array;
                        for (int i = 0; i < array16.Length; i++)
                        {
                            byte b16 = ReadByte();
                            byte b8 = ReadByte();
                            array16[i] = (UInt16)(b8 + (b16 << 8));
                        }
                    }
                    else if (array.GetType().GetElementType() == typeof(Int16))
                    {
                        Int16[] array16 = (Int16[])array;
                        for (int i = 0; i < array16.Length; i++)
                        {
                            byte b16 = ReadByte();
                            byte b8 = ReadByte();
                            // The sum is computed as int and then cast, so the bytes 0xFF then
                            // 0xFE yield -2.
                            array16[i] = (Int16)(b8 + (b16 << 8));
                        }
                    }
                    else if (array.GetType().GetElementType() == typeof(byte))
                    {
                        byte[] arrayb = (byte[])array;
                        for (int i = 0; i < arrayb.Length; i++)
                        {
                            arrayb[i] = (byte)ReadByte();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < array.Length; i++)
                        {
                            // Elements of other types are read one at a time; a null slot gets a
                            // fresh default instance so the recursion has a type to work from.
                            object aObj = array.GetValue(i);
                            if (aObj == null)
                                aObj = Activator.CreateInstance(array.GetType().GetElementType());
                            ReadObject(ref aObj);
                            array.SetValue(aObj, i);
                        }
                    }
                }
                return;
            }

            // A string is a class with a lot of subfunktions. We never have any 
            // other class in a icc profile. Skip it.
            if (String.Compare(type.FullName, "System.String", true) == 0)
            {
                // Any string type, matched case-insensitively by full name, ends the read with
                // NotImplementedException.
                throw new NotImplementedException(Resources.Error_Strings_are_not_yet_supportet_);
            }

            // Any other composite structure, read each value recursive
            if ((type.IsValueType ||type.IsClass))
            {
                // Fields are read in the order GetFields returns them, and each value read is
                // stored back into oObject; for a boxed struct the updates land in the box the
                // caller gets back through the ref parameter.
                foreach (FieldInfo fieldInfo in type.GetFields())
                {
                    object o = fieldInfo.GetValue(oObject);

                    Attribute sizeAttribute = Attribute.GetCustomAttribute(fieldInfo, typeof(ArraySize), false);

                    if (sizeAttribute != null)
                    {
                        // ArraySize supplies a fixed element count that the next array field to be
                        // reached is created with.
                        u32SizeVar = ((ArraySize)sizeAttribute).GetSize();
                        bIsSizeVar = true;
                    }

                    if (fieldInfo.FieldType.IsArray && bIsSizeVar == true)
                    {
                        // A pending count replaces whatever array the field held with a new one of
                        // exactly that length, then clears the flag so later arrays keep their
                        // existing size.
                        o = Array.CreateInstance(fieldInfo.FieldType.GetElementType(), u32SizeVar);
                        bIsSizeVar = false;
                    }

                    // A null non-array field gets a default instance; an array field left null
                    // with no pending count stays null and nothing is read for it.
                    if (o == null && !fieldInfo.FieldType.IsArray)
                        o = Activator.CreateInstance(fieldInfo.FieldType);

                    // The optional trailing fields (ArraySizeExtensible) are not read.
                    if (fieldInfo.IsDefined(typeof(ArraySizeExtensible), false))
                        continue;

                    if (o != null)
                    {
                        ReadObject(ref o);
                        fieldInfo.SetValue(oObject, o);

                        // The value just read from an ArrayCount field becomes the pending length
                        // for the next array field; a UInt32 read as 3 makes that array hold three
                        // elements.
                        if (fieldInfo.IsDefined(typeof(ArrayCount), false))
                        {
                            if (fieldInfo.FieldType == typeof(UInt16) || fieldInfo.FieldType == typeof(UInt32) || fieldInfo.FieldType == typeof(Int16) || fieldInfo.FieldType == typeof(Int32) || fieldInfo.FieldType == typeof(Byte))
                            {
                                // Convert.ChangeType throws OverflowException when an Int16 or
                                // Int32 count is negative.
                                u32SizeVar = (UInt32)Convert.ChangeType(fieldInfo.GetValue(oObject), typeof(UInt32));
                                // Each element takes at least one byte, so the count cannot exceed the data left in the stream
                                if (BaseStream.CanSeek && u32SizeVar > BaseStream.Length - BaseStream.Position)
                                    throw new EndOfStreamException();
                                bIsSizeVar = true;
                            }
                            else
                            {
                                // Count fields of any other type are refused.
                                throw new NotImplementedException(Resources.Error_UnsupportedSerializeSizeItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The pending array length and whether it is set, shared by all fields and nested calls of
        /// one reader; a count that no array uses stays pending until some later array field takes
        /// it.
        /// </summary>
        uint u32SizeVar=0;
        bool bIsSizeVar = false;
    }
}
