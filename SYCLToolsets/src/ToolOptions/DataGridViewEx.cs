/*
 * A DataGridView that sets the ContainerControl style when constructed; the compiler selection
 * control uses it as its grid.
 */
using System.Windows.Forms;

namespace SYCLToolsets.ToolOptions
{
    public class DataGridViewEx : DataGridView
    {
        public DataGridViewEx()
        {
            this.SetStyle(ControlStyles.ContainerControl, true);
        }
    }
}
