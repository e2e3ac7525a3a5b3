using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.Basic
{
    /// <summary>
    /// Base for inverse searches from Lab to RGB; subclasses only implement the out variant.
    /// </summary>
    public abstract class InvertSimBase : IInvertSim
    {
        /// <summary>
        /// Convenience function to call variant which returns double (both calls the same function)
        /// </summary>
        /// <param name="lab"></param>
        /// <returns></returns>
        public Vector FindInverse(Vector lab)
        {
            Vector rgb;
            this.FindInverse(lab, out rgb);
            return rgb;
        }
        /// <summary>
        /// Abstract function in the inverse concept. A LAB value shall be passed. The output is a RGB vector
        /// which is the result of the search. The return result is the inverse delta E
        /// </summary>
        /// <param name="lab"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public abstract double FindInverse(Vector lab, out Vector result);
    }
}
