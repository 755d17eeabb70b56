using System;
using System.IO;

namespace Pelneto.Registry
{
    /// <summary>
    /// Konfiguracijske postavke registra
    /// </summary>
    public class RegistrySettings
    {
        private const string DefaultRegistryFileName = "registry.xml";

        /// <summary>
        /// Kreira instancu postavki s datotekom registra u zajedničkom folderu aplikacijskih podataka.
        /// </summary>
        public RegistrySettings()
        {
            // The default file is CommonApplicationData\Pelneto\Pelneto.Core\registry.xml,
            // one file shared by all users of the machine.
            string folder = Path.Combine(
                Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pelneto")
                , "Pelneto.Core")

                );
            StorageFile = Path.Combine(folder, DefaultRegistryFileName);
        }

        public RegistrySettings(string fileName)
        {
            // The name is stored exactly as given, without checks.
            StorageFile = fileName;
        }

        
        /// <summary>
        /// XML datoteka u kojoj se drže podatci registra.
        /// </summary>
        public string StorageFile { get; private set; }
    }
}
