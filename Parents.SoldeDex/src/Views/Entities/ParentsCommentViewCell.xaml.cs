/*
 * Code-behind for a Xamarin.Forms list cell whose layout is defined in compiled XAML.
 */
using System.CodeDom.Compiler;
using System.Xml.Serialization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Entities
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ParentsCommentViewCell : ViewCell
	{
		public ParentsCommentViewCell()
		{
			// Builds the cell's view from its XAML; without this call the cell has no content.
			InitializeComponent();
		}
	}
}
