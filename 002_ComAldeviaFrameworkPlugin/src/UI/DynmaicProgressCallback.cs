/*
 * Callback type taking a DynmaicProgressForm and one untyped argument.
 */
namespace Com.Aldevia.Framework.Plugin.UI
{
    public delegate void DynmaicProgressCallback(DynmaicProgressForm f, object arg);
}
