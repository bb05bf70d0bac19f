/*
 * Opens the OptionPageGrid options page through the Visual Studio package supplied at
 * construction.
 */
using Microsoft.VisualStudio.Shell;
using OneApi.Core.Contracts;
using OneApi.Views.Options;

namespace OneApi.Gateways
{
    public class OneApiOptions : IOneApiOptions
    {
        public AsyncPackage AutomationObject { get; private set; }

        public OneApiOptions(AsyncPackage package)
        {
            AutomationObject = package;
        }

        public void ShowOptions()
        {
            AutomationObject.ShowOptionPage(typeof(OptionPageGrid));
        }
    }
}
