/*
 * Defines the filter-spec format: filter names are split on commas, and pkcs7 selects signing.
 */
namespace TaldaRio.FileFilter;

public static class FileFilterConvention
{
    public const char SpecDelimiter = ',';
    public const string Pkcs7Name = "pkcs7";
}
