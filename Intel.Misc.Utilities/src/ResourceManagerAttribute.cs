/*
 * An attribute that carries one settable resource name, set through its constructor.
 */
using System;

namespace Intel.Misc.Utilities
{
  public sealed class ResourceManagerAttribute : System.Attribute
  {
    public string ResourceName { get; set; }

    public ResourceManagerAttribute(string resourceName)
    {
      ResourceName = resourceName;
    }
  }
}
