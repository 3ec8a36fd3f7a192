/*
 * Per-line callback receiving text and index, plus a file-or-resource path flag.
 */
namespace Com.Aldevia.Framework.Plugin.Util
{
    public interface IFileLineCallback
    {
        void Process(string line, int lineIndex);
    }

    public enum FilePathFlag
    {
        File,
        Resource
    }

}
