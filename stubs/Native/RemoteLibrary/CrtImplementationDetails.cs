// The C++/CLI runtime's module-load support that RemoteLibrary's Module1 names (namespace b is the obfuscated
// <CrtImplementationDetails>): its exception types, the uninitializer and the native CRT startup globals.
namespace b
{
    internal class ModuleLoadException : System.Exception
    {
        internal ModuleLoadException(string message) : base(message) { }
        internal ModuleLoadException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        internal ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException) { }
    }

    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
        internal void AddHandler(System.EventHandler handler) { System.AppDomain.CurrentDomain.DomainUnload += handler; }
    }
}

internal enum __scrt_native_startup_state { __scrt_native_startup_not_initialized }

internal unsafe partial class Module1
{
    internal static delegate*<void>* aqw, ara;
    internal static ulong aqx;
    internal static uint __scrt_native_dllmain_reason;
    internal static bool arh, arj, arm, arp;
    internal static int ark;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
}
