using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

// What Visual Studio gives the package code at start, under Mono (linked also by the common package,
// C++ and SYCL tests and the SYCLToolsets and Intel.Cpp.Settings examples).
static class VsHost
{
  // The packages the shell reports installed (IVsShell.IsPackageInstalled).
  internal static readonly HashSet<Guid> InstalledPackages = new HashSet<Guid>();
  // The configuration hive the shell gives packages (ApplicationRegistryRoot), under HKCU (which Mono
  // keeps in the user's home whatever MONO_REGISTRY_PATH says: tests remove what they make there).
  internal const string TestKey = @"Software\IntelCommonToolsTests";
  internal const string ConfigurationRoot = TestKey + @"\17.0_Config";
  static readonly IOleServiceProvider Shell = new ShellServices();
  // The DTE that Package.GetGlobalService hands out (in English, LocaleID 1033), and services a test
  // hands in, by service GUID (before the shell's own).
  internal static readonly ShellObject Dte = new ShellObject(typeof(EnvDTE80.DTE2));
  internal static readonly Dictionary<Guid, object> Services = new Dictionary<Guid, object>();

  static VsHost()
  {
    // ThreadHelper asks WPF's Application.Current for the UI thread; Mono has no WPF: an empty
    // Application (none running, as in a process without WPF) answers. The report windows' controls
    // (never built here) name WPF classes as their bases and fields: empty ones let their types load.
    AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
    {
      if (!e.Name.StartsWith("PresentationFramework,"))
        return null;
      var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
      var module = assembly.DefineDynamicModule("PresentationFramework");
      foreach (var control in new[] { "UserControl", "Border", "ToolBar", "TreeView", "DataGrid", "TextBox" })
        module.DefineType("System.Windows.Controls." + control, TypeAttributes.Public).CreateType();
      var connector = module.DefineType("System.Windows.Markup.IStyleConnector", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
      connector.DefineMethod("Connect", MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.NewSlot, null, new[] { typeof(int), typeof(object) });
      connector.CreateType();
      var application = module.DefineType("System.Windows.Application", TypeAttributes.Public);
      var il = application.DefineMethod("get_Current", MethodAttributes.Public | MethodAttributes.Static, application, Type.EmptyTypes).GetILGenerator();
      il.Emit(OpCodes.Ldnull);
      il.Emit(OpCodes.Ret);
      application.CreateType();
      return assembly;
    };
    Dte.Members["get_LocaleID"] = args => 1033;
    // The shell's global service provider, as the shell sets it when it sites the first package.
    typeof(ServiceProvider).Assembly.GetType("Microsoft.VisualStudio.Shell.OleServiceProvider")
      .GetField("globalProvider", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Shell);
  }

  internal static void Start() { }

  // The package sited by the shell.
  internal static T Site<T>(T package) where T : Package
  {
    typeof(Package).GetField("_provider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(package, new ServiceProvider(Shell));
    return package;
  }

  class ShellServices : IOleServiceProvider, IVsShell, ILocalRegistry4
  {
    public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
    {
      bool known = guidService == typeof(SVsShell).GUID || guidService == typeof(IVsShell).GUID || guidService == typeof(SLocalRegistry).GUID;
      object service = Services.TryGetValue(guidService, out var given) ? given : known ? this : guidService == typeof(EnvDTE.DTE).GUID ? Dte.Object : null;
      ppvObject = service != null ? Marshal.GetIUnknownForObject(service) : IntPtr.Zero;
      return service != null ? 0 : unchecked((int)0x80004002);
    }

    public int IsPackageInstalled(ref Guid guidPackage, out int pfInstalled)
    {
      pfInstalled = InstalledPackages.Contains(guidPackage) ? 1 : 0;
      return 0;
    }

    public int GetLocalRegistryRootEx(uint dwRegType, out uint pdwRegRootHandle, out string pbstrRoot)
    {
      pdwRegRootHandle = unchecked((uint)__VsLocalRegistryRootHandle.RegHandle_CurrentUser);
      pbstrRoot = ConfigurationRoot;
      return 0;
    }

    public int GetPackageEnum(out IEnumPackages ppenum) => throw new NotImplementedException();
    // No shell property is set here (not shutting down...).
    public int GetProperty(int propid, out object pvar)
    {
      pvar = false;
      return 0;
    }

    public int SetProperty(int propid, object var) => throw new NotImplementedException();
    public int AdviseBroadcastMessages(IVsBroadcastMessageEvents pSink, out uint pdwCookie) { pdwCookie = 1; return 0; }
    public int UnadviseBroadcastMessages(uint dwCookie) => 0;
    public int AdviseShellPropertyChanges(IVsShellPropertyEvents pSink, out uint pdwCookie) { pdwCookie = 1; return 0; }
    public int UnadviseShellPropertyChanges(uint dwCookie) => 0;
    public int LoadPackage(ref Guid guidPackage, out IVsPackage ppPackage) => throw new NotImplementedException();
    public int LoadPackageString(ref Guid guidPackage, uint resid, out string pbstrOut) => throw new NotImplementedException();
    public int LoadUILibrary(ref Guid guidPackage, uint dwExFlags, out IntPtr phinstOut) => throw new NotImplementedException();
    public int IsPackageLoaded(ref Guid guidPackage, out IVsPackage ppPackage) => throw new NotImplementedException();
    public int RegisterClassObject(ref Guid rclsid, out uint pdwCookie) => throw new NotImplementedException();
    public int RevokeClassObject(uint dwCookie) => throw new NotImplementedException();
    public int RegisterInterface(ref Guid riid) => throw new NotImplementedException();
  }

  // The calling thread is Visual Studio's main thread, as the shell sets it at start.
  internal static void OnUIThread()
  {
    Start();
    typeof(ThreadHelper).GetMethod("SetUIThread", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    // The shell's task context, which packages take their task factories from.
#pragma warning disable VSSDK005
    typeof(ThreadHelper).GetField("_joinableTaskContextCache", BindingFlags.NonPublic | BindingFlags.Static)
      .SetValue(null, new Microsoft.VisualStudio.Threading.JoinableTaskContext());
#pragma warning restore VSSDK005
  }

  // A shell object answering the members a test gives by name ("get_Solution", "Item"...), others
  // with null; an answer fills the out arguments in the array it gets. It passes for any interface,
  // as a COM object does, and so for the VC project engine types each assembly embeds.
  internal class ShellObject : RealProxy, System.Runtime.Remoting.IRemotingTypeInfo
  {
    internal readonly Dictionary<string, Func<object[], object>> Members = new Dictionary<string, Func<object[], object>>();
    public ShellObject(Type type) : base(type) { }
    public string TypeName { get; set; }
    public bool CanCastTo(Type fromType, object o) => true;
    internal object Object => GetTransparentProxy();

    public override IMessage Invoke(IMessage msg)
    {
      var call = (IMethodCallMessage)msg;
      object[] args = call.Args;
      object result = Members.TryGetValue(call.MethodName, out var member) ? member(args) : null;
      return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
    }
  }
}
