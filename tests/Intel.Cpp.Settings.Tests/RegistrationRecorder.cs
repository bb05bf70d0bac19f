/*
 * Each key handed out is a RecordingKey that carries only its path: CreateSubkey appends "\name"
 * and SetValue stores into the shared Values under "path@name", so Close and the removals have
 * nothing to do and the dictionary only grows.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;

// Records what a package's registration attributes write (as Visual Studio's registration tool hands
// them the keys), by "key@value name"; linked also by the common package tests.
class RegistrationRecorder : RegistrationAttribute.RegistrationContext
{
  /// <summary>
  /// Case-insensitive, so GUIDs and key names match in any case; a value set twice keeps the last
  /// one.
  /// </summary>
  internal readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
  readonly Type package;
  internal RegistrationRecorder(Type package) { this.package = package; }
  class RecordingKey : RegistrationAttribute.Key
  {
    readonly RegistrationRecorder context; readonly string path;
    internal RecordingKey(RegistrationRecorder context, string path) { this.context = context; this.path = path; }
    public override void Close() { }
    public override RegistrationAttribute.Key CreateSubkey(string name) => new RecordingKey(context, path + "\\" + name);
    public override void SetValue(string valueName, object value) => context.Values[path + "@" + valueName] = value;
  }
  public override string ComponentPath => "";
  /// <summary>
  /// The package type the attributes are read from.
  /// </summary>
  public override Type ComponentType => package;
  public override string InprocServerPath => "";
  public override string CodeBase => "";
  public override string RootFolder => "";
  public override RegistrationMethod RegistrationMethod => RegistrationMethod.Default;
  public override System.IO.TextWriter Log => System.IO.TextWriter.Null;
  /// <summary>
  /// Paths are recorded as given, with no escaping.
  /// </summary>
  public override string EscapePath(string str) => str;
  public override RegistrationAttribute.Key CreateKey(string name) => new RecordingKey(this, name);
  public override void RemoveKey(string name) { }
  public override void RemoveValue(string keyname, string valuename) { }
  public override void RemoveKeyIfEmpty(string name) { }
}
