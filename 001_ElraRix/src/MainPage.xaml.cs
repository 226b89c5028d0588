/*
 * Code-behind for the page the app window hosts; it only loads its XAML.
 */
namespace ElraRix
{
    public partial class MainPage : global::Microsoft.Maui.Controls.ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
