/*
 * Fixed developer test ids, each starting with the x- form of non-user station ids.
 */
namespace Pelneto.Core
{
    public static class TestConventions
    {
        public const string ServerId = "x-developer";
        public const string StationId = "x-developer-test";
        public const string MachineGuid = "x-developer-test-MachineGuid";
    }
}
