using System.Drawing;
using System.IO;

namespace SyreLia.properties
{
    /// <summary>
    /// The tray icons. The first commit holds no icon files: SyreLia.ico and problem.ico beside this
    /// file are plain one-colour placeholders, embedded in the assembly.
    /// </summary>
    internal static class Resources
    {
        internal static Icon SyreLia => Load("SyreLia.ico");
        internal static Icon problem => Load("problem.ico");

        private static Icon Load(string name)
        {
            using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("SyreLia.properties." + name))
                return new Icon(s);
        }
    }
}
