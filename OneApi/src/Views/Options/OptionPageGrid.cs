/*
 * Options dialog page whose content is a new OptionsWindow control, built each time the Child
 * property is read.
 */
using Microsoft.VisualStudio.Shell;
using System.Runtime.InteropServices;
using System.Windows;

namespace OneApi.Views.Options
{
    [Guid("863f1a45-bec0-4eca-9067-5aa8cf6abf0a")]
    public class OptionPageGrid : UIElementDialogPage
    {

        protected override UIElement Child
        {
            get { return new OptionsWindow(); }
        }
    }
}
