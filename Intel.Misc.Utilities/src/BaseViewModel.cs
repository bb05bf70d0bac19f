/*
 * Lets view models raise PropertyChanged for a named property, and does nothing when no handler is
 * attached.
 */
using System.ComponentModel;

namespace Intel.Misc.Utilities
{
  public class BaseViewModel:INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public void NotifyPropertyChanged(string info)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }
  }
}
