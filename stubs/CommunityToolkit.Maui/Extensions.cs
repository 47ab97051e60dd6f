// Stand-in for CommunityToolkit.Maui.Extensions: the app imports this namespace but calls nothing in it.
namespace CommunityToolkit.Maui.Extensions;

static class NamespaceMarker;
