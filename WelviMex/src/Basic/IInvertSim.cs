/*
 * Declares an interface mapping a Lab vector to a result vector, plus a two-value chart layout
 * enum.
 */
namespace WelviMex.Basic
{
    public interface IInvertSim
    {

        double FindInverse(
            MathNet.Numerics.LinearAlgebra.Vector lab,
            out MathNet.Numerics.LinearAlgebra.Vector result);


        MathNet.Numerics.LinearAlgebra.Vector FindInverse(
          MathNet.Numerics.LinearAlgebra.Vector lab);

    }

    public enum enmChartLayout { eLegacy, eCD };
}
