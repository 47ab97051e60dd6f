[assembly: global::Android.Runtime.ResourceDesignerAttribute("LormeMex.Maui.Resource", IsApplication=true)]

namespace LormeMex.Maui
{
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::Android.Runtime.PreserveAttribute(AllMembers=true)]
    public partial class Resource : global::_Microsoft.Android.Resource.Designer.Resource
    {
        public Resource()
        {
        }
    }
}
