#pragma warning disable 1591

namespace DeliverynoteOnGlass.Droid {
	
	
	/// <summary>
	///  Helper-Klasse für den dynamischen Zugriff von Ressourcen
	///  </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591
