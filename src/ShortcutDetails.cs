/*
 * A plain holder for one shortcut's name, target, paths and description, plus an error flag.
 */
namespace syteren
{
    public struct ShortcutDetails
    {
        public string Name;
        public string Target;
        public string ShortcutPath;
        public string Description;
        public string WorkingDirectory;
        public bool Error;
    }
   
}
