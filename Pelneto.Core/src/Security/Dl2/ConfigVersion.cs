/*
 * Lists configuration format versions; CalraVex, numbered 1, is its only member.
 */
namespace Pelneto.Security.Dl2
{
    public enum ConfigVersion
    {
        CalraVex = 1,
    }
}
