#pragma warning disable 1591

namespace Eldetec
{
}
#pragma warning restore 1591
