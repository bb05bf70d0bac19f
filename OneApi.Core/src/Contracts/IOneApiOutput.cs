/*
 * Writes text to an output pane and can bring that pane to the front.
 */
namespace OneApi.Core.Contracts
{
    public interface IOneApiOutput
    {
        void WriteToOutput(string message);

        void ActivateOutputWindow();
    }
}
