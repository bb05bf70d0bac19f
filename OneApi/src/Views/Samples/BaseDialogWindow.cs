/*
 * Adds no members to DialogWindow, so derived windows inherit its behavior unchanged.
 */
using Microsoft.VisualStudio.PlatformUI;

namespace OneApi.Views.Samples

{
    public class BaseDialogWindow : DialogWindow
    {
    }
}
