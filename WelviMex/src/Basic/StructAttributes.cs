using System;

namespace WelviMex.Basic
{
    /// <summary>
    /// Gives an array field its fixed length for StructReader and StructWriter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArraySize : Attribute
    {
        private readonly uint size;

        public ArraySize(uint size)
        {
            this.size = size;
        }

        public uint GetSize()
        {
            return size;
        }
    }

    /// <summary>
    /// Marks the integer field that carries the length of the array field after it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArrayCount : Attribute
    { }

    /// <summary>
    /// Marks the optional trailing fields that StructReader does not read; StructWriter writes them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ArraySizeExtensible : Attribute
    { }

    /// <summary>
    /// Signals that StructWriter met a null array entry or field.
    /// </summary>
    public class ArrayEntryIsNull : Exception
    { }

    /// <summary>
    /// Signals that an array's length differs from the count written before it.
    /// </summary>
    public class VariablesDoNotMatch : Exception
    { }
}
