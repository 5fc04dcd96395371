// Stand-in for the VoodooSauce SDK: three windows import its namespace and use nothing of it.
namespace VoodooSauce
{
    internal static class VoodooSauceSdk { }
}
