/*
 * Declares an enum with exactly two values, Initialized and Uninitialized, marking whether setup
 * has happened.
 */
using Microsoft.VisualStudio.Setup.Configuration;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using OneApi.Core.Interfaces;
using NLog;
using OneApi.Core.ExtensionMethods;

namespace OneApi.Gateways
{
	public enum OneApiLoggerType
	{
        Initialized,
        Uninitialized
	}
}
