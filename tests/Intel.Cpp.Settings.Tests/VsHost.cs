using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Microsoft.VisualStudio.Shell;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

// What Visual Studio hands the code through Package.GetGlobalService: the DTE, answering the members
// the tests reach (LocaleID, GetObject). Under Mono, ThreadHelper's look for WPF's Application.Current
// gets an empty Application (no UI thread), as in a process without WPF.
static class VsHost
{
  // The members a test's DTE answers, by name ("get_LocaleID", "GetObject"...); others give null.
  internal static readonly Dictionary<string, Func<object[], object>> Dte = new Dictionary<string, Func<object[], object>>();
  // Other services a test hands in, by service GUID.
  internal static readonly Dictionary<Guid, object> Services = new Dictionary<Guid, object>();

  static VsHost()
  {
    AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
    {
      if (!e.Name.StartsWith("PresentationFramework,"))
        return null;
      var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
      var application = assembly.DefineDynamicModule("PresentationFramework").DefineType("System.Windows.Application", TypeAttributes.Public);
      var il = application.DefineMethod("get_Current", MethodAttributes.Public | MethodAttributes.Static, application, Type.EmptyTypes).GetILGenerator();
      il.Emit(OpCodes.Ldnull);
      il.Emit(OpCodes.Ret);
      application.CreateType();
      return assembly;
    };
    Dte["get_LocaleID"] = args => 1033;
    // The shell's global service provider, as the shell sets it when it sites the first package.
    typeof(Microsoft.VisualStudio.Shell.ServiceProvider).Assembly.GetType("Microsoft.VisualStudio.Shell.OleServiceProvider")
      .GetField("globalProvider", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ServiceProvider());
  }

  internal static void Start() { }

  class ServiceProvider : IOleServiceProvider
  {
    readonly object dte = new DteProxy().GetTransparentProxy();
    public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
    {
      object service = guidService == typeof(EnvDTE.DTE).GUID ? dte : Services.TryGetValue(guidService, out var other) ? other : null;
      ppvObject = service != null ? Marshal.GetIUnknownForObject(service) : IntPtr.Zero;
      return ppvObject == IntPtr.Zero ? unchecked((int)0x80004002) : 0;
    }
  }

  class DteProxy : RealProxy
  {
    public DteProxy() : base(typeof(EnvDTE80.DTE2)) { }
    public override IMessage Invoke(IMessage msg)
    {
      var call = (IMethodCallMessage)msg;
      object result = Dte.TryGetValue(call.MethodName, out var answer) ? answer(call.InArgs) : null;
      return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
    }
  }
}
