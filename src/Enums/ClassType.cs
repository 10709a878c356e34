/*
 * Three class kinds numbered 0 to 2: Matrix, Assembly, LotMatrix.
 */
namespace MELDADEX.Store.Core.EntityFramework.Enums
{
    public enum ClassType
    {
        Matrix,
        Assembly,
        LotMatrix
    }
}
