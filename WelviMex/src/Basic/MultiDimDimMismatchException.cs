/*
 * An exception type that adds no members or constructors to Exception.
 */
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;
using System;

namespace WelviMex.Basic
{
    public class MultiDimDimMismatchException : Exception
    { };
}
