/*
 * FacebookManager.cs has `using Stores;` but uses nothing from it. C# needs the namespace to
 * exist, and a namespace exists only through a type, so this holds one empty marker type.
 */
namespace Stores
{
    internal static class StoresMarker
    {
    }
}
