/*
 * Two package kinds numbered from 1, so zero, the default, names neither.
 */
namespace Pelneto.Core.Store
{
    public enum PackageTypeEnum
    {
        PackageApf = 1,
        PackageAp3 = 2
    }
}
