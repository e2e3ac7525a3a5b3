// Stand-in for Eto.Forms.WpfHelpers, which belongs to Eto's WPF platform (Eto.Platform.Wpf) that no
// registry serves. ToEtoWindow gives no owner, so an Eto dialog shown with it has none.
namespace Eto.Forms
{
    public static class WpfHelpers
    {
        public static Window ToEtoWindow(this System.Windows.Window window) => null;
    }
}
